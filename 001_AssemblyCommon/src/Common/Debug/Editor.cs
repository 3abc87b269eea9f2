using System;
using System.IO;
using AutoServer;
using ES;
namespace Common.Debug
{

    public class Editor
    {
        public Server www;
        private Monitor monitor;
        public ulong SelectedEntity { get; private set; }

        public Editor(Server www, Monitor monitor)
        {
            this.www = www;
            this.monitor = monitor;

            // Starting at 1 makes SetSelected(0) see a change, so the header holds 0 from the
            // start.
            SelectedEntity = 1;
            SetSelected(0);

            // The request text is the entity id; non-numeric text makes ulong.Parse throw.
            www.AddHandler("/select/", delegate (string request) {
                SetSelected(ulong.Parse(request));
                return "";
            });

        }

        public void AddTableSetView(string name, Func<ITableSet> ts)
        {
            // The default hook just runs the inner action on the request.
            AddTableSetView(name, ts, delegate (string req, Func<string, string> f) { return f(req); });
        }

        /// <summary>
        /// ts is called on every request rather than once, so handlers always see the current table
        /// set. The data2 and desc2 routes return the same output as data and desc.
        /// </summary>
        public void AddTableSetView(string name, Func<ITableSet> ts, Func<string, Func<string, string>, string> postHook)
        {
            www.AddHandler("/" + name + "/data/", delegate (string request) {
                return postHook(request, (r) =>
                            {
                                return ts().PackJSON();
                            });
            });
            www.AddHandler("/" + name + "/desc/", delegate (string request) {
                return postHook(request, (r) =>
                            {
                                return ts().PackDescJSON();
                            });
            });
            www.AddHandler("/" + name + "/data2/", delegate (string request) {
                return postHook(request, (r) =>
                            {
                                return ts().PackJSON();
                            });
            });
            www.AddHandler("/" + name + "/desc2/", delegate (string request) {
                return postHook(request, (r) =>
                            {
                                return ts().PackDescJSON();
                            });
            });
        }

        public void AddTableSetEdit(string name, Func<ITableSet> ts)
        {
            AddTableSetEdit(name, ts, delegate (string req, Func<string, string> f) { return f(req); });
        }

        /// <summary>
        /// Registers the read routes too; each edit route passes the raw request to the table set's
        /// matching ApplyEditor method and returns its reply.
        /// </summary>
        public void AddTableSetEdit(string name, Func<ITableSet> ts, Func<string, Func<string, string>, string> postHook)
        {
            AddTableSetView(name, ts, postHook);

            www.AddHandler("/" + name + "/update/", delegate (string request) {
                return postHook(request, (r) => { return Edit(r, ts().ApplyEditorUpdate); });
            });
            www.AddHandler("/" + name + "/add/", delegate (string request) {
                return postHook(request, (r) => { return Edit(r, ts().ApplyEditorAdd); });
            });
            www.AddHandler("/" + name + "/del/", delegate (string request) {
                return postHook(request, (r) => { return Edit(r, ts().ApplyEditorDelete); });
            });
        }

        private string Edit(string request, Func<string, string> f)
        {
            string ret = f(request);
            return ret;
        }

        public void SetSelected(ulong id)
        {
            if (SelectedEntity != id)
            {
                SelectedEntity = id;
                www.headers["X-SelectedEntity"] = SelectedEntity.ToString();
            }
        }

        public static void Save<T>(TableSet<T> tableset, string fn) where T : class, new()
        {
            using (StreamWriter outfile = new StreamWriter(File.Open(fn, FileMode.Create)))
            {
                outfile.Write(tableset.PackJSON());
            }
        }

        /// <summary>
        /// Reset runs before UnpackJSON, so the file replaces the existing rows instead of merging
        /// with them; Version then goes up by one.
        /// </summary>
        public static void Load<T>(TableSet<T> tableset, string fn) where T : class, new()
        {
            string[] lines = File.ReadAllLines(fn);
            tableset.Reset();
            tableset.UnpackJSON(lines);
            tableset.Version++;
        }
    }
}
