// The admin tools in the town scene as the inspector sets them: adminGod and adminSpawnUI on the
// "systemGod" object with their spawn lists, adminGod's event window (monster and item lists, counts,
// timer, spawn and info-board buttons, list switches) and stat window, the spirit camera on the main
// camera, and the prop gizmo the props' BoxSelector finds.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>Before the scene wakes: <paramref name="sys"/> is still inactive, so adminGod.Awake finds its widgets.</summary>
        static void BuildAdmin(GameObject sys, Transform gui, GameObject playerCamera)
        {
            var sg = sys.GetComponent<systemGod>();
            sg.SpawnableItems = new List<GameObject> { Prefabs.ChestTemplate };
            sg.SpawnableMonsters = new List<GameObject> { Prefabs.Goblin };
            sg.SpawnableMisc = new List<GameObject> { Prefabs.InfoBoard };
            Add<adminSpawnUI>(sys);

            var admin = Add<adminGod>(sys);
            admin.spawnableItems = new[] { Prefabs.Gold, Prefabs.ChestTemplate };
            admin.spawnableMonsters = new[] { Prefabs.Goblin };
            admin.spawnableMisc = new[] { Prefabs.InfoBoard, Prefabs.InfoBoardBlue, Prefabs.InfoBoardRed };
            admin.eventBoard = Prefabs.InfoBoard;

            // The event window "`" opens: lists, counts and time (inputs over their labels), timer, buttons.
            var events = Window("AdminEventWindow", gui, false);
            var t = events.transform;
            admin.eventWindow = events;
            admin.monsterList = Popup(t, "MonsterList");
            admin.itemList = Popup(t, "ItemList");
            admin.monsterNumber = Input(t, "MonsterNumberInput", true).label;
            admin.monsterTime = Input(t, "MonsterTimeInput", true).label;
            admin.itemNumber = Input(t, "ItemNumberInput", true).label;
            admin.timerLabel = Label(t, "TimerLabel");
            admin.spawnableListText = Label(t, "SpawnableListText");
            admin.spawnMonsterButton = Button(t, "SpawnMonsterButton", null, null);
            admin.spawnItemButton = Button(t, "SpawnItemButton", null, null);
            admin.infoBoardButton = Button(t, "InfoBoardButton", null, null);
            admin.infoBoardButtonBlue = Button(t, "InfoBoardBlueButton", null, null);
            admin.infoBoardButtonRed = Button(t, "InfoBoardRedButton", null, null);
            Button(t, "ItemListButton", admin, "setListToItem");
            Button(t, "MonsterListButton", admin, "setListToMonsters");
            Button(t, "MiscListButton", admin, "setListToMisc");

            // F7's stat window and the rest: blank widgets of their own.
            admin.alterStatHolder = Window("AlterStatWindow", gui, false);
            var blanks = Child("AdminWidgets", gui);
            blanks.SetActive(false);
            Inspector.Fill(admin, blanks.transform);

            var cam = playerCamera.transform.Find("MainCamera").gameObject;
            Add<AdminCamera>(cam).enabled = false;
            Add<GizmoControllerCS>(Child("GizmoAdvancedCS", null));
        }

        static UIPopupList Popup(Transform parent, string name)
        {
            var g = Child(name, parent);
            Add<BoxCollider>(g);
            return Add<UIPopupList>(g);
        }
    }
}
