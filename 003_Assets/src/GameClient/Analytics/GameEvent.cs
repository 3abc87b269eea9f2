/*
 * Named analytics event whose parameters are added by chaining AddParam; repeating a parameter
 * name overwrites the earlier value instead of throwing.
 */
using System.Collections.Generic;

namespace GameClient.Analytics
{
    public class GameEvent
    {
        public string Name { get; private set; }
        public Dictionary<string, object> Params { get; private set; }

        public GameEvent(string name)
        {
            Name = name;
            Params = new Dictionary<string, object>();
        }

        public GameEvent AddParam(string name, object value)
        {
            Params[name] = value;
            return this;
        }
    }
}
