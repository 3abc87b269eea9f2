/*
 * Keeps one row per distinct constraint violation, keyed by a hash of tableset, table, constraint
 * name and entity. The first report of a key adds a row with the time field as both first and last
 * time, plus a stack trace, and logs an error. Repeat reports only update lastTime, so the caller
 * must set time beforehand.
 */
using Common;
using Common.Debug;

namespace ES.Constraints
{
    public class SchemaRecorder
    {
        /// <summary>
        /// monitor's current game time
        /// </summary>
        public int time;

        public class Tableset : TableSet<Tableset>
        {
            public ES.Table<ViloationRecord> violationRecord;
        }
        public Tableset tables;

        ulong freeID = 1;

        System.Collections.Generic.Dictionary<ulong, ulong> idByHash;
        Common.Debug.ILogger log;

        public SchemaRecorder(Common.Debug.ILogger log)
        {
            this.log = log;
            tables = new Tableset();
            idByHash = new System.Collections.Generic.Dictionary<ulong, ulong>();
        }

        /// <summary>
        /// For each character, adds the char code and then multiplies by a fixed constant, wrapping
        /// modulo 2^64.
        /// </summary>
        internal ulong Hash(ulong state, string str)
        {
            foreach (char c in str)
            {
                state += c;
                state *= 3074457345618258791UL;
            }
            return state;
        }

        internal ulong Hash(string tableset, string table, string constraint, ulong entity)
        {
            ulong h = 3074457345618258791UL;
            h = Hash(h, tableset);
            h = Hash(h, table);
            h = Hash(h, constraint);
            h += entity;
            return h;
        }

        public void Record(string tableset, string table, string constraint, ulong entity)
        {
            ulong hash = Hash(tableset, table, constraint, entity);
            if (idByHash.ContainsKey(hash))
            {
                // Ids start at 1 and grow by one per added record, so id minus one is used as the
                // record's row index in the table's data.
                var i = (int)(idByHash[hash] - 1);
                tables.violationRecord.data[i].lastTime = time;
                return;
            }
            ulong id = freeID++;
            tables.violationRecord.Add(id, new ViloationRecord()
            {
                firstTime = time,
                lastTime = time,
                tableset = tableset,
                table = table,
                entity = entity,
                constraint = constraint,
                stacktrace = new System.Diagnostics.StackTrace().ToString()
            });
            idByHash[hash] = id;
            log.Error(LogTag.Schema, "constraint violated "+tableset+"/"+table+" "+constraint, entity);
        }
    }
}
