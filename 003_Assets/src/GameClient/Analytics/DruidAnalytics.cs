/*
 * Collects scene-transition reports in a list through the static ReportSceneTransition, which
 * reaches it via the static instance field, so that field must be set before the first report.
 * Each Update writes any pending reports as one JSON trace tagged with a sceneTransition type
 * field, then clears the list; with no reports it logs nothing.
 */
using System.Collections.Generic;
using Common.Analytics;
using Common.Debug;

namespace GameClient.Analytics
{
    /// <summary>
    /// Reports of scene transitions; packed to JSON lines and written to the log.
    /// </summary>
    class DruidAnalytics : Analytics<DruidAnalytics.SceneTransition>
    {
        public class SceneTransition : Report
        {
            public string scene;
            public float loadTime;
            public int transition;
        }

        public static DruidAnalytics instance;

        private readonly List<SceneTransition> reports = new List<SceneTransition>();

        public DruidAnalytics(ILogger log) : base(log)
        {
        }

        public static void ReportSceneTransition(string scene, float loadTime, int transition)
        {
            instance.reports.Add(new SceneTransition { scene = scene, loadTime = loadTime, transition = transition });
        }

        public void Update()
        {
            if (reports.Count == 0)
                return;
            log.Trace(LogTag.Analytics, PackJSON(reports, sb => sb.Append("\"type\":\"sceneTransition\"")));
            reports.Clear();
        }
    }
}
