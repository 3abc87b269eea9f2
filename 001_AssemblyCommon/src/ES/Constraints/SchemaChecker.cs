/*
 * Serves the violations recorded by a SchemaRecorder, which logs through the monitor's logger,
 * under three HTTP routes; the check route only returns a fixed string.
 */
namespace ES.Constraints
{
    public class SchemaChecker
    {
        SchemaRecorder recorder;
        Monitor monitor;

        public SchemaChecker(Monitor monitor)
        {
            this.monitor = monitor;
            this.recorder = new SchemaRecorder(monitor.Log);
        }

        public void InitWWW(AutoServer.Server www)
        {
            www.AddHandler("/schema/check/", (string ctx) => "checked");
            www.AddHandler("/schema/data/", (string ctx) => recorder.tables.PackJSON());
            www.AddHandler("/schema/desc/", (string ctx) => recorder.tables.PackDescJSON());
        }
    }
}
