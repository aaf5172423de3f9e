// Chat in the town scene as the inspector wires it: the chat input whose submit sends the line, the
// four tab buttons with their sprites, the scroll view, the chat log's save and load buttons, and an
// NPC that talks when the player presses Interact near it.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>Where the town's talking NPC stands (beside the spawn point).</summary>
        public static readonly Vector3 InfonautPoint = new Vector3(1f, 0f, 1f);

        /// <summary>The chat window's widgets: input, tabs (tab number, sprite index), scroll view, log buttons.</summary>
        static void BuildChat(Transform chat, centralGUI cg)
        {
            cg.sPanel = Add<UIScrollView>(Child("ChatScrollView", chat));
            var input = Input(chat, "ChatInput", true);
            input.onSubmit.Add(new EventDelegate(cg, "sendChat") { parameters = new[] { new EventDelegate.Parameter(input, "value") } });
            cg.chatInput = input;

            // Sprites 0..3 belong to tabs 1 (local), 3 (world), 2 (party), 0 (guild).
            var tabs = new[] { ("LocalTab", 1), ("WorldTab", 3), ("PartyTab", 2), ("GuildTab", 0) };
            for (int i = 0; i < tabs.Length; i++)
            {
                var b = Button(chat, tabs[i].Item1, cg, "switchTab", new EventDelegate.Parameter(tabs[i].Item2));
                cg.chatTabs[i] = Add<UISprite>(b.gameObject);
            }

            var log = Add<chatlogger>(chat.gameObject);
            Button(chat, "SaveChatLogButton", log, "Save");
            Button(chat, "LoadChatLogButton", log, "LoadXML");
        }

        /// <summary>The town's talking NPC, tagged "Infonaut" as /mimic finds it.</summary>
        static void BuildInfonaut(Transform world)
        {
            var npc = Child("Infonaut", world, "Infonaut");
            npc.transform.position = InfonautPoint;
            var talk = Add<npcChat>(npc);
            talk.Name = "Infonaut";
            talk.instances = new[] { "Welcome to Aqua Polis.", "The gate takes you to the fields." };
            talk.ActivationDistance = 3f;
        }
    }
}
