using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guild dialogs: the invite that RPC "openGuildRequest" brings (shown in centralGUI's request
/// window, as party requests are) and a leader's kick.
/// </summary>
public static class guildUIController
{
    /// <summary>
    /// Asks the local player to join PlayerController.TempGuildName, sent by TempGuildSender.
    /// </summary>
    public static void showRequestDialog()
    {
        centralGUI gui = GOD.guiHolder;
        gui.tradeRequestLabel.text = "[FF0000][i]" + "\"" + PlayerController.TempGuildSender + "\"" + "[/i][-] has invited you to the guild \""
            + PlayerController.TempGuildName + "\".\n\nDo you accept?";
        gui.tradeRequestAcceptButton.onClick.Clear();
        gui.tradeRequestAcceptButton.onClick.Add(new EventDelegate(AcceptGuildInvite));
        gui.tradeRequestWindow.SetActive(true);
    }

    /// <summary>
    /// Joins the offered guild on the server and locally, as a Member.
    /// </summary>
    static void AcceptGuildInvite()
    {
        string guildName = PlayerController.TempGuildName;
        netGod.joinGuild(GOD.username, guildName);

        guildGod guild = GOD.guildHolder;
        guild.Name = guildName;
        List<MemberInformation> members = Members(guild, null);
        MemberInformation me = new MemberInformation();
        me.MemberName = GOD.username;
        me.MemberRank = MemberRanks.Member;
        members.Add(me);
        guild.GuildMemberList = members.ToArray();

        PlayerController controller = GOD.mainPlayer.GetComponent<PlayerController>();
        controller.GuildName = guildName;
        controller.GuildRank = guild.RankInformation[MemberRanks.Member].Name;

        GOD.guiHolder.tradeRequestWindow.SetActive(false);
        GOD.SendSystemMessage("You have joined the guild " + guildName + ".");
    }

    /// <summary>
    /// Removes playerName from the local player's guild, on the server and in the member list.
    /// </summary>
    public static void kickPlayer(string playerName)
    {
        guildGod guild = GOD.guildHolder;
        netGod.leaveGuild(playerName, guild.Name);
        guild.GuildMemberList = Members(guild, playerName).ToArray();
        GOD.SendSystemMessage(playerName + " has been removed from the guild " + guild.Name + ".");
    }

    /// <summary>
    /// The filled member slots, without the member named except.
    /// </summary>
    static List<MemberInformation> Members(guildGod guild, string except)
    {
        List<MemberInformation> members = new List<MemberInformation>();
        foreach (MemberInformation member in guild.GuildMemberList)
        {
            if (member != null && member.MemberName != except)
                members.Add(member);
        }
        return members;
    }
}
