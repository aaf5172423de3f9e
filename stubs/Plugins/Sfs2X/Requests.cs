// Stand-in for the SmartFoxServer 2X client's requests (Sfs2X.Requests): each request becomes one
// JSON line to the stand-in server (stubs/Server), {"op": ..., ...}.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public abstract class BaseRequest : IRequest
    {
        /// <summary>The message sent to the server.</summary>
        internal abstract JsonObject ToMessage();
    }

    public class LoginRequest : BaseRequest
    {
        private readonly string userName, password, zoneName;

        /// <summary>
        /// Unlike the real LoginRequest, this one takes no extra parameters object, so no custom
        /// data can reach the server's login handler.
        /// </summary>
        public LoginRequest(string userName, string password = "", string zoneName = null)
        {
            this.userName = userName ?? string.Empty;
            this.password = password ?? string.Empty;
            this.zoneName = zoneName;
        }

        internal string ZoneName { get { return zoneName; } }

        internal override JsonObject ToMessage()
        {
            return new JsonObject { ["op"] = "login", ["user"] = userName, ["pass"] = password, ["zone"] = zoneName };
        }
    }

    public class LogoutRequest : BaseRequest
    {
        internal override JsonObject ToMessage() { return new JsonObject { ["op"] = "logout" }; }
    }

    public class JoinRoomRequest : BaseRequest
    {
        private readonly string name;

        /// <summary>
        /// Only a room name is accepted in this stub, while the real JoinRoomRequest also takes a
        /// room id or Room, a password, a room to leave and a spectator flag.
        /// </summary>
        public JoinRoomRequest(string name)
        {
            this.name = name;
        }

        internal override JsonObject ToMessage()
        {
            return new JsonObject { ["op"] = "join", ["room"] = name };
        }
    }

    public class SetUserVariablesRequest : BaseRequest
    {
        private readonly List<UserVariable> userVariables;

        public SetUserVariablesRequest(List<UserVariable> userVariables)
        {
            this.userVariables = new List<UserVariable>(userVariables ?? new List<UserVariable>());
        }

        internal override JsonObject ToMessage()
        {
            var vars = new JsonArray();
            foreach (var v in userVariables)
                vars.Add(v is BaseVariable bv ? bv.ToJson() : new SFSUserVariable(v.Name, v.Value).ToJson());
            return new JsonObject { ["op"] = "setUserVars", ["vars"] = vars };
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        private readonly string extCmd;
        private readonly ISFSObject parameters;
        private readonly Room room;
        private readonly bool useUDP;

        public ExtensionRequest(string extCmd, ISFSObject parameters = null, Room room = null, bool useUDP = false)
        {
            this.extCmd = extCmd;
            this.parameters = parameters ?? new SFSObject();
            this.room = room;
            this.useUDP = useUDP;
        }

        public bool UseUDP { get { return useUDP; } }

        internal override JsonObject ToMessage()
        {
            return new JsonObject
            {
                ["op"] = "ext",
                ["cmd"] = extCmd,
                ["params"] = SFSCodec.ObjectToJson(parameters),
                ["room"] = room == null ? -1 : room.Id,
                ["udp"] = useUDP,
            };
        }
    }
}
