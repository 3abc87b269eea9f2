using Common;
using Common.Debug;
using System.Collections.Generic;

using AutoServer;
using System.Linq;

namespace ES
{
    /// <summary>
    /// <para>
    /// Debugging and log monitoring part of the ECS framework.
    /// </para>
    /// <para>
    /// Monitor is used to debug the running game simulation via a custom HTTP server. Call
    /// RegisterWWW to add pages to this monitor.
    /// </para>
    /// </summary>
    public abstract class Monitor
    {
        /// <summary>
        /// Current game time.
        /// </summary>
        public int time;

        
        /// <summary>
        /// Maps tableset class names to tableset instances.
        /// </summary>
        public Dictionary<string, ITableSet> tablesets;

        /// <summary>
        /// Network logger.
        /// </summary>
        public Common.Debug.ILogger Log { get; protected set; }

        /// <summary>
        /// Editor for test points and test packers.
        /// </summary>
        public Editor Editor { get; protected set; }

        /// <summary>
        /// Game schema built from the constraint attributes of the tablesets.
        /// </summary>
        public Constraints.Schema Schema { get; protected set; }
        /// <summary>
        /// Checker that serves the recorded constraint violations over HTTP.
        /// </summary>
        public Constraints.SchemaChecker Checker { get; private set; }

        protected void Init(Common.Debug.ILogger log)
        {
            this.Log = log;
            // Log must be assigned before the checker is created, since SchemaChecker reads
            // monitor.Log.
            log.monitor = this;
            tablesets = new Dictionary<string, ITableSet>();
            Checker = new Constraints.SchemaChecker ( this );
            // RegisterWWW queues into this list until InitWWW runs, so Init must run before any
            // RegisterWWW call.
            wwwInitialisers = new List<WWWInitialiser> ();
        }

        public void InitWWW(AutoServer.Server www)
        {
            this.www = www;
            Log.InitWWW(www);
            // Editor is created before the queued initialisers run, so each of them receives it.
            Editor = new Editor(www, this);
            Checker.InitWWW ( www );
            foreach (var fn in wwwInitialisers)
                fn ( www , Editor );
            // Dropping the queue means InitWWW must run only once. Later registrations run at once
            // because www is set.
            wwwInitialisers = null;
        }

        public delegate void WWWInitialiser(AutoServer.Server www, Editor editor);

        public void RegisterWWW(WWWInitialiser f)
        {
            // www stays null until InitWWW, so earlier registrations wait in the queue.
            if (www != null)
                f(www, Editor);
            else
                wwwInitialisers.Add(f);
        }

        protected AutoServer.Server www;
        List<WWWInitialiser> wwwInitialisers;
    }

}
