// The town's social windows, built in code as the engine would load them: the party bars, the
// request window (trade, party and guild invites share it), the trade window with its inventory and
// offer grids and GP editor, and the flash mail window, with the buttons whose handlers have no
// caller in code wired as the inspector would.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>Width of a full party health or SP bar.</summary>
        const int PartyBarWidth = 82;

        static void BuildSocial(Transform t, centralGUI cg)
        {
            BuildParty(t, cg);
            BuildTradeRequest(t, cg);
            BuildTrade(t, cg);
            BuildMail(t, cg);
        }

        static UISprite Bar(Transform parent, string name)
        {
            var s = Add<UISprite>(Child(name, parent));
            s.width = PartyBarWidth;
            return s;
        }

        /// <summary>The party bars: the first other member, and the second in its own panel.</summary>
        static void BuildParty(Transform t, centralGUI cg)
        {
            var party = Window("PartyUI", t, false);
            cg.partyUI = party;
            cg.member1 = Label(party.transform, "Member1");
            cg.health1 = Bar(party.transform, "Health1");
            cg.sp1 = Bar(party.transform, "Sp1");
            cg.health1NumValue = Label(party.transform, "Health1Value");
            cg.sp1NumValue = Label(party.transform, "Sp1Value");
            var second = Window("SecondMemberUI", party.transform, false);
            cg.secondMemberUI = second;
            cg.member2 = Label(second.transform, "Member2");
            cg.health2 = Bar(second.transform, "Health2");
            cg.sp2 = Bar(second.transform, "Sp2");
            cg.health2NumValue = Label(second.transform, "Health2Value");
            cg.sp2NumValue = Label(second.transform, "Sp2Value");
        }

        /// <summary>The request window; its accept button gets its handler from the code (each request),
        /// the decline button closes it (centralGUI.DeclineTradeRequest) beside SetupDelegates' handler.</summary>
        static void BuildTradeRequest(Transform t, centralGUI cg)
        {
            var request = Window("TradeRequestWindow", t, false);
            cg.tradeRequestWindow = request;
            cg.tradeRequestLabel = Label(request.transform, "TradeRequestLabel");
            cg.tradeRequestAcceptButton = Button(request.transform, "TradeRequestAcceptButton", null, null);
            cg.tradeRequestDeclineButton = Button(request.transform, "TradeRequestDeclineButton", cg, "DeclineTradeRequest");
        }

        /// <summary>The trade window: 30 inventory slots (a click offers one unit), my 15 offer slots
        /// (clicking the icon takes one back; the slot's press does too, through centralGUI.TradeUI),
        /// the partner's 15, the GP labels and editor, and the buttons SetupDelegates wires.</summary>
        static void BuildTrade(Transform t, centralGUI cg)
        {
            var trade = Window("TradeWindow", t, false);
            var tt = trade.transform;
            cg.tradeWindow = trade;
            cg.myGpLabel = Label(tt, "MyGpLabel");
            cg.theirGpLabel = Label(tt, "TheirGpLabel");
            cg.waitingLabel = Label(tt, "WaitingLabel");
            cg.tradeButton = Button(tt, "TradeButton", null, null);
            cg.cancelButton = Button(tt, "CancelTradeButton", null, null);
            cg.closeWindow = Button(tt, "CloseTradeWindowButton", null, null);
            cg.addGP = Button(tt, "AddGpButton", null, null);
            cg.removeGP = Button(tt, "RemoveGpButton", null, null);

            for (int i = 0; i < cg.TradeInventoryTextures.Length; i++)
            {
                var slot = Child("TradeInventorySlot" + i, tt);
                cg.TradeInventoryTextures[i] = Add<UITexture>(slot);
                Add<BoxCollider>(slot);
                var b = Add<UIButton>(slot);
                b.onClick.Add(new EventDelegate(cg, "AddSelectTradeItem") { parameters = new[] { new EventDelegate.Parameter(slot) } });
                cg.TradeInventoryButtons[i] = b;
                cg.TradeInventoryAmounts[i] = Label(slot.transform, "Amount");
            }
            for (int i = 0; i < cg.myTradeTexture.Length; i++)
            {
                var slot = Child("MyTradeSlot" + i, tt);
                Add<BoxCollider>(slot);
                cg.TradingItemsButtons[i] = Add<UIButton>(slot);
                var icon = Child("MyTradeIcon" + i, slot.transform);
                cg.myTradeTexture[i] = Add<UITexture>(icon);
                Add<BoxCollider>(icon);
                Add<UIButton>(icon).onClick.Add(new EventDelegate(cg, "RemoveSelectedTradeItem") { parameters = new[] { new EventDelegate.Parameter(icon) } });
                cg.myTradeAmount[i] = Label(slot.transform, "Amount");
            }
            for (int i = 0; i < cg.theirTradeTexture.Length; i++)
            {
                var slot = Child("TheirTradeSlot" + i, tt);
                Add<BoxCollider>(slot);
                cg.TradingItemsButtons[cg.myTradeTexture.Length + i] = Add<UIButton>(slot);
                cg.theirTradeTexture[i] = Add<UITexture>(Child("TheirTradeIcon" + i, slot.transform));
                cg.theirTradeAmount[i] = Label(slot.transform, "Amount");
            }

            Button(tt, "EditGpButton", cg, "enableGPWindow");
            var gp = Window("GpEditWindow", tt, false);
            cg.gpEditWindow = gp;
            var gpInput = Input(gp.transform, "GpInput", true);
            cg.gpLabel = gpInput.label;
            Button(gp.transform, "SetGpButton", cg, "setGpValue");
        }

        /// <summary>The flash mail window (F3): five subject rows, the address, subject and message
        /// fields, and its buttons.</summary>
        static void BuildMail(Transform t, centralGUI cg)
        {
            var mail = cg.FlashMailData = new FlashMailUI();
            var window = Window("FlashMail", t, false);
            var w = window.transform;
            mail.FlashMailObject = window;
            mail.UsernameInput = Input(w, "MailUsernameInput", true);
            mail.UsernameLabel = mail.UsernameInput.label;
            mail.SubjectInput = Input(w, "MailSubjectInput", true);
            mail.SubjectLabel = mail.SubjectInput.label;
            mail.MessageInput = Input(w, "MailMessageInput", true);
            mail.MessageLabel = mail.MessageInput.label;
            for (int i = 0; i < mail.NewMessageButtons.Length; i++)
            {
                var row = Child("MailRow" + (i + 1), w);
                Add<BoxCollider>(row);
                var b = Add<UIButton>(row);
                b.onClick.Add(new EventDelegate(cg, "CheckMailSelection") { parameters = new[] { new EventDelegate.Parameter(b) } });
                mail.NewMessageButtons[i] = b;
                mail.NewMessageLabels[i] = Add<UILabel>(row);
            }
            Button(w, "MailUpButton", cg, "OffsetMailUp");
            Button(w, "MailDownButton", cg, "OffsetMailDown");
            Button(w, "NewMailButton", cg, "NewMessage");
            Button(w, "SendMailButton", cg, "SendMessage");
            Button(w, "DeleteMailButton", cg, "DeleteMessage");
        }
    }
}
