// Stand-in for the SmartFoxServer 2X client's events and logging (Sfs2X.Core, Sfs2X.Logging):
// events carry their data in a Hashtable (a missing key reads as null), listeners are delegates.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, Hashtable args = null)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }

        public string Type { get; }
        public IDictionary Params { get; set; }
        public object Target { get; set; }
        public override string ToString() { return Type + " " + Params.Count + " params"; }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
        public const string PROXIMITY_LIST_UPDATE = "proximityListUpdate";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string SOCKET_ERROR = "socketError";

        public SFSEvent(string type, Hashtable args = null) : base(type, args) { }
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }

    public class LoggerEvent : Sfs2X.Core.BaseEvent
    {
        public LoggerEvent(LogLevel level, string message)
            : base("log." + level, new Hashtable { { "message", message } }) { Level = level; }

        public LogLevel Level { get; }
    }
}
