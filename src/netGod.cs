/*
 * Static helpers that post form fields to server scripts and turn the plain-text replies into
 * ints, bools, strings or arrays. Every request carries the shared webHash plus, for most, the
 * player's name and password. Calls come in three styles: UniRx ObservableWWW posts that hand
 * results to a callback, blocking WWW requests that spin until done and return a value, and
 * requests that are started and never read. getGender must run before completeGetGender, because
 * the pending request passes between them through the static genderWeb field.
 */
using UnityEngine;
using System.Collections;using UniRx;

public class netGod : MonoBehaviour {
	static WWW loginWeb;
	static WWW genderWeb;
	static WWW gmWeb;
	
	/// <summary>
	/// Sent as the myform_hash field in every request in this class.
	/// </summary>
	static string webHash = "YOUR_FORM_HASH";
	public static bool online = true;
	/// <summary>
	/// Holds the last gender reply that completeGetGender read; it is not reset between calls.
	/// </summary>
	static string canLoginTempGender = string.Empty;
	/// <summary>
	/// Holds the key-check reply for isKeyValid, which clears it before each request.
	/// </summary>
	static string canLoginTempKey = string.Empty;


	/// <summary>
	/// Results reach finishAction asynchronously through setResult: 1 or -1 for those exact
	/// replies, 0 for any other reply and also for a failed request, so 0 alone does not show
	/// whether the server answered.
	/// </summary>
	public static void login (string uName, string pWord, System.Action<int> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Game_Login.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);

		ObservableWWW.PostWWW (serverURL, queryString)
		.Subscribe(x => 
			{	
				setResult(x.text, finishAction);
			}, ex => { Debug.LogError(ex); finishAction(0); });
	}

	/// <summary>
	/// This overload is picked by the int callback type; the bool overload below serves isMod.
	/// </summary>
	public static void setResult(string t, System.Action<int> finishAction)
	{
		finishAction(completeLogin(t));
	}

	/// <summary>
	/// Trim(' ') strips spaces only, so " 1 " gives 1 but "1\n" matches neither case and gives 0.
	/// </summary>
	public static int completeLogin(string loginResult)
	{
		int loginSuccess = 0;
		string tempInfo = string.Empty;
		tempInfo = loginResult;
		tempInfo = tempInfo.Trim (' ');
		if (tempInfo == "1")
		{
			loginSuccess = 1;
		}
		else if (tempInfo == "-1")
		{
			loginSuccess = -1;
		}
		else 
		{
			loginSuccess = 0;
		}
		return loginSuccess;
	}

	/// <summary>
	/// finishAction is optional and runs after both a reply and an error, so it marks completion
	/// rather than success; the reply text is only logged.
	/// </summary>
	public static void create (string uName, string pWord, System.Action finishAction = null)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/create_account.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			Debug.Log(x.text);
			// The null check is needed because the default argument leaves finishAction null.
			if (finishAction != null) finishAction();
		}, ex => { Debug.LogError(ex); if (finishAction != null) finishAction(); });
	}

	/// <summary>
	/// The request is started and the reply is only logged; nothing reports back to the caller.
	/// </summary>
	public static void createGuild (string uName, string pWord, string guildName, string guildType, string guildDescription)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/create_guild.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_gName", guildName);
		queryString.AddField ("myform_gType", guildType);
		queryString.AddField ("myform_gDescription", guildDescription);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			Debug.Log(x);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// Sends only the hash and guild name, with no player name or password, and only logs the
	/// reply.
	/// </summary>
	public static void disbandGuild (string guildName)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/disband_guild.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_gName", guildName);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			Debug.Log(x);
		}, ex => Debug.LogError(ex));
	}

	public static void leaveGuild (string uName, string guildName)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/leave_guild.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_gName", guildName);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			Debug.Log(x);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// This script receives the guild name under myform_guild, whereas createGuild, disbandGuild
	/// and leaveGuild send it as myform_gName.
	/// </summary>
	public static void joinGuild (string uName, string guildName)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Join_Guild.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_guild", guildName);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			Debug.Log(x);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// On a request error only the log runs and finishAction is never called, so a caller waiting
	/// on it gets no answer.
	/// </summary>
	public static void isMod(string uName, string pWord, System.Action<bool> finishAction) 
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/is_mod.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			setResult(x.text, finishAction);
		}, ex => Debug.LogError(ex));
	}

	public static void setResult(string t, System.Action<bool> finishAction)
	{
		finishAction(completeIsMod(t));
	}

	/// <summary>
	/// True only when the space-trimmed reply is exactly "1"; "0", empty text or anything else
	/// gives false.
	/// </summary>
	public static bool completeIsMod(string tempInfo)
	{
		tempInfo = tempInfo.Trim (' ');
		bool isMod = false;
		if (tempInfo == "1")
		{
			isMod = true;
		}
		else 
		{
			isMod = false;
		}

		return isMod;
	}

	/// <summary>
	/// The reply goes straight to Convert.ToInt32 without a trim; text that is not a whole number
	/// makes it throw FormatException inside the callback, and finishAction is not called on a
	/// request error.
	/// </summary>
	public static void isInGuild(string uName, System.Action<int> finishAction) 
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/inGuild.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			finishAction(System.Convert.ToInt32(x.text));
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// Blocks the caller until the request finishes, then returns the raw reply, or an empty string
	/// after an error; infoNumber is sent as myform_info to pick which value the server returns.
	/// </summary>
	public static string getGuildInfo(string uName, string pWord, int infoNumber) 
	{
		string tempInfo = string.Empty;
		string serverURL = "https://www.game-server.example/[TheWorld]/getGInfo.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_info", infoNumber);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		// Busy-waits by polling isDone; the counter i only gives the loop a body and is never
		// read.
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print(userInfoWeb.error);
			print ("Login Error!");
		}
		else
		{
			tempInfo = userInfoWeb.text;
			// Dispose is only reached on the success path.
			userInfoWeb.Dispose();
		}
		return tempInfo;
	}

	/// <summary>
	/// Starts the request and waits for it but reads nothing; the result stays in genderWeb for
	/// completeGetGender.
	/// </summary>
	public static void getGender(string uName, string pWord)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Gender.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		genderWeb = new WWW (serverURL, queryString);
		genderWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!genderWeb.isDone)
		{
			i++;
		}
	}
	
	/// <summary>
	/// Calling this without a prior getGender leaves genderWeb null, so the first line throws
	/// NullReferenceException; after one call genderWeb is null again, so each getGender pairs with
	/// exactly one call here.
	/// </summary>
	public static bool completeGetGender ()
	{
		// On error canLoginTempGender keeps whatever text an earlier successful call stored (empty
		// at start, giving false), so the result then reflects that older reply.
		if (genderWeb.error != null)
		{
			print(genderWeb.error);
			print ("Login Error!");
		}
		else
		{
			canLoginTempGender = genderWeb.text;
			genderWeb.Dispose();
		}
		bool newGenderServer = false;
		canLoginTempGender = canLoginTempGender.Trim (' ');
		if (canLoginTempGender == "1")
		{
			newGenderServer = true;
		}
		// Clearing the field ends the pair, so a second call without a new getGender throws.
		genderWeb = null;
		return newGenderServer;
	}

	/// <summary>
	/// Blocks until the server answers; true only for a reply of exactly "1" after trimming spaces.
	/// </summary>
	public static bool isKeyValid (string uKey)
	{
		// Resetting first makes a failed request give false instead of reusing the previous key
		// reply.
		canLoginTempKey = string.Empty;
		string serverURL = "https://www.game-server.example/[TheWorld]/Valid_Key.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_key", uKey);
		WWW keyWWW = new WWW (serverURL, queryString);
		keyWWW.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!keyWWW.isDone)
		{
			i++;
		}
		if (keyWWW.error != null)
		{
			print(keyWWW.error);
			print ("Login Error!");
		}
		else
		{
			canLoginTempKey = keyWWW.text;
			keyWWW.Dispose();
		}
		canLoginTempKey = canLoginTempKey.Trim (' ');
		bool canLogin = false;
		if (canLoginTempKey == "1")
		{
			canLogin = true;
		}
		return canLogin;
	}

	/// <summary>
	/// Starts the post and returns at once; no wait, and the reply and any error are never read.
	/// </summary>
	public static void updateStat (string uName, string pWord, int statNum, int statValue)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Set_Stat.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_stat", statNum);
		queryString.AddField ("myform_statValue", statValue);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;

	}

	/// <summary>
	/// Unlike updateStat, this waits for the request to finish, but the reply and any error are
	/// still ignored.
	/// </summary>
	public static void updateKey (string uName, string pWord, string ukey)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/update_key.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_key", ukey);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!updateWeb.isDone)
		{
			i++;
		}

	}

	/// <summary>
	/// Started and not awaited; every item property travels as its own int field, so the call
	/// returns before the server has stored anything.
	/// </summary>
	public static void addInventoryItem (string uName, string pWord, int itemNum, int itemQuantity, int itemEquipped, int invSlot, int isWeapon, int blessing, int rarityBoost)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/update_item.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_inum", itemNum);
		queryString.AddField ("myform_iq", itemQuantity);
		queryString.AddField ("myform_ie", itemEquipped);
		queryString.AddField ("myform_is", invSlot);
		queryString.AddField ("myform_iw", isWeapon);
		queryString.AddField ("myform_ib", blessing);
		queryString.AddField ("myform_irb", rarityBoost);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	/// <summary>
	/// Started and not awaited; friendNum goes as myform_fNum, while getFriend sends its index as
	/// myform_fid.
	/// </summary>
	public static void setFriend (string uName, string pWord, int friendNum, string friendName)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/set_friend.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_fNum", friendNum);
		queryString.AddField ("myform_fName", friendName);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	/// <summary>
	/// Hands the untrimmed reply text to finishAction; on error only the log runs and the callback
	/// is not called.
	/// </summary>
	public static void getFriend(string uName, string pWord, int friendNum, System.Action<string> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Friend.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_fid", friendNum);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			finishAction(x.text);
		}, ex => Debug.LogError(ex));
	}

	public static void getFriendNum (string uName, string pWord, System.Action<int> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Friend_Num.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			setGetFriendNum(x.text, finishAction);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// Example: " 4 " trims to "4" and finishAction receives 4; text that is not a whole number
	/// makes Convert.ToInt32 throw FormatException.
	/// </summary>
	static void setGetFriendNum(string friendNumInfo, System.Action<int> finishAction)
	{
		friendNumInfo = friendNumInfo.Trim (' ');
		finishAction (System.Convert.ToInt32 (friendNumInfo));
	}

	public static void getQuest (string uName, string pWord, int infoID, int questID, System.Action<int> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Quest.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_id", infoID);
		queryString.AddField ("myform_qid", questID);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			setGetQuest(x.text, finishAction);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// Same trim-and-convert as setGetFriendNum; a reply of " 12" delivers 12 to finishAction.
	/// </summary>
	static void setGetQuest(string questInfo, System.Action<int> finishAction)
	{
		questInfo = questInfo.Trim (' ');
		finishAction (System.Convert.ToInt32 (questInfo));
	}

	/// <summary>
	/// The bools are sent via ToString, so the server receives "True" or "False"; the request is
	/// started and not awaited.
	/// </summary>
	public static void addQuest (string uName, string pWord, int questID, bool hasStarted, bool hasCompleted, int questStage)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/add_quest.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_qID", questID);
		queryString.AddField ("myform_hStarted", hasStarted.ToString());
		queryString.AddField ("myform_hCompleted", hasCompleted.ToString());
		queryString.AddField ("myform_qStage", questStage);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	/// <summary>
	/// Blocks until done and returns the raw reply text, or an empty string after an error;
	/// mailType and mailPosition choose the message.
	/// </summary>
	public static string getMail(string uName, string pWord, int mailType, int mailPosition)
	{
		string tempInfo = string.Empty;
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Message.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_type", mailType);
		queryString.AddField ("myform_pos", mailPosition);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print(userInfoWeb.error);
			print ("Login Error!");
		}
		else
		{
			tempInfo = userInfoWeb.text;
			userInfoWeb.Dispose();
		}
		return tempInfo;
	}

	/// <summary>
	/// Started and not awaited; the reply is never read.
	/// </summary>
	public static void addMail (string uName, string pWord, string target, string subject, string message, int mailPosition)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/add_mail.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_target", target);
		queryString.AddField ("myform_subject", subject);
		queryString.AddField ("myform_message", message);
		queryString.AddField ("myform_mPos", mailPosition);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	/// <summary>
	/// The message is chosen by subject and body text rather than by a position; the request is
	/// started and not awaited.
	/// </summary>
	public static void deleteMail (string uName, string pWord, string subject, string message)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/delete_mail.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_subject", subject);
		queryString.AddField ("myform_message", message);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	public static int getNumMail(string uName, string pWord)
	{
		string tempInfo = "0"; // what a failed request gives (no mail), as nothing is read then
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Mail.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print(userInfoWeb.error);
			print ("Login Error!");
		}
		else
		{
			tempInfo = userInfoWeb.text;
			userInfoWeb.Dispose();
		}
		// A reply of " 3 " trims to "3" and returns 3; a reply that is not a whole number makes
		// Convert.ToInt32 throw FormatException.
		tempInfo = tempInfo.Trim (' ');
		int intStat = System.Convert.ToInt32(tempInfo);
		return intStat;
	}

	/// <summary>
	/// Blocks until the server answers, then returns the stat as an int; statNum picks which stat.
	/// </summary>
	public static int getStat(string uName, string pWord, int statNum)
	{
		string tempInfo = "-1"; // what a failed request gives (no value), as nothing is read then
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Stat.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_stat", statNum);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print(userInfoWeb.error);
			print ("Login Error!");
		}
		else
		{
			tempInfo = userInfoWeb.text;
			userInfoWeb.Dispose();
		}
		tempInfo = tempInfo.Trim (' ');
		int intStat = System.Convert.ToInt32(tempInfo);
		return intStat;
	}

	/// <summary>
	/// Results arrive through setGetAllStats; on error only the log runs and finishAction is not
	/// called.
	/// </summary>
	public static void getAllStats(string uName, string pWord, System.Action<int[]> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_All_Stats.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			setGetAllStats(x.text, finishAction);

			}, ex => Debug.LogError(ex));


	}

	/// <summary>
	/// Splits on commas, trims spaces from each piece and converts it, keeping the server's order:
	/// "3, 5,10" gives {3, 5, 10}; empty text splits into one empty piece, which makes
	/// Convert.ToInt32 throw FormatException.
	/// </summary>
	public static void setGetAllStats(string statsText, System.Action<int[]> finishAction)
	{
		System.Collections.Generic.List<int> tempStats = new System.Collections.Generic.List<int>();
		string[] temp = statsText.Split (',');
		for(int iii = 0 ; iii < temp.Length; iii ++)
		{
			temp[iii] = temp[iii].Trim(' ');
			tempStats.Add(System.Convert.ToInt32(temp[iii]));
		}
		finishAction (tempStats.ToArray ());
	}

	/// <summary>
	/// Blocks until done; inventoryPosition picks the slot and infoID the property of the item in
	/// it.
	/// </summary>
	public static int getInventoryItem(string uName, string pWord, int inventoryPosition, int infoID)
	{
		string tempInfo = "-1"; // what a failed request gives (no value), as nothing is read then
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_Inventory.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_pos", inventoryPosition);
		queryString.AddField ("myform_id", infoID);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print (userInfoWeb.error);
			print ("Login Error!");
		} 
		else
		{
			tempInfo = userInfoWeb.text;
			userInfoWeb.Dispose();
		}
		tempInfo = tempInfo.Trim (' ');
		int tempStat = 0;
		tempStat = System.Convert.ToInt32(tempInfo);
		return tempStat;
	}

	/// <summary>
	/// Returns null after a request error, otherwise the reply split on commas with no trimming, so
	/// spaces around items remain.
	/// </summary>
	public static string[] getWarpKeywords(string uName, string pWord, int keywordType)
	{
		string[] tempKeywords = null;
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_KeywordsX.php";
		// keywordType 1 picks the Y script, 2 the Z script, and any other value, 0 or negative
		// included, keeps the X script.
		if (keywordType == 1)
		{
			serverURL = "https://www.game-server.example/[TheWorld]/Get_KeywordsY.php";
		}
		else if (keywordType == 2)
		{
			serverURL = "https://www.game-server.example/[TheWorld]/Get_KeywordsZ.php";
		}
		
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		WWW userInfoWeb = new WWW (serverURL, queryString);
		userInfoWeb.threadPriority = ThreadPriority.High;
		int i = 0;
		while (!userInfoWeb.isDone)
		{
			i++;
		}
		if (userInfoWeb.error != null)
		{
			print (userInfoWeb.error);
			print ("Login Error!");
		} 
		else
		{
			tempKeywords = userInfoWeb.text.Split (',');
			userInfoWeb.Dispose();
		}
		return tempKeywords;
	}

	/// <summary>
	/// Sends all three keyword strings in one request; started and not awaited.
	/// </summary>
	public static void addKeyword (string uName, string pWord, string xKeywords, string yKeywords, string zKeywords)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/add_keyword.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		queryString.AddField ("myform_KeywordX", xKeywords);
		queryString.AddField ("myform_KeywordY", yKeywords);
		queryString.AddField ("myform_KeywordZ", zKeywords);
		WWW updateWeb = new WWW (serverURL, queryString);
		updateWeb.threadPriority = ThreadPriority.High;
	}

	/// <summary>
	/// The reply is parsed into Vector6 records by setGetInventoryItemAll; on error only the log
	/// runs.
	/// </summary>
	public static void getInventoryItemAll (string uName, string pWord, System.Action<Vector6[]> finishAction)
	{
		string serverURL = "https://www.game-server.example/[TheWorld]/Get_All_Inventory.php";
		WWWForm queryString = new WWWForm ();
		queryString.AddField ("myform_hash", webHash);
		queryString.AddField ("myform_nick", uName);
		queryString.AddField ("myform_pass", pWord);
		ObservableWWW.PostWWW (serverURL, queryString)
			.Subscribe(x => 
		           {
			setGetInventoryItemAll(x.text, finishAction);
		}, ex => Debug.LogError(ex));
	}

	/// <summary>
	/// Reads the reply as a flat comma-separated list of ints in records of seven values each.
	/// </summary>
	static void setGetInventoryItemAll(string inventoryText, System.Action<Vector6[]> finishAction)
	{
		System.Collections.ArrayList tempInventory = new System.Collections.ArrayList();
		string[] temp = inventoryText.Split (',');
		for(int iii = 0 ; iii < temp.Length; iii ++)
		{
			temp[iii] = temp[iii].Trim(' ');
			tempInventory.Add(System.Convert.ToInt32(temp[iii]));
		}
		System.Collections.ArrayList myVector = new System.Collections.ArrayList();
		// Each step consumes seven values and keeps six, skipping offset 3: "1,2,3,4,5,6,7" gives
		// one Vector6 built from 1,2,3,5,6,7. A count that is not a multiple of seven makes the
		// last index run past the list and throw ArgumentOutOfRangeException.
		for(int iii = 0 ; iii < tempInventory.Count; iii += 7)
		{
			myVector.Add(new Vector6((int)tempInventory[iii], (int)tempInventory[iii+1], (int)tempInventory[iii+2], (int)tempInventory[iii+4], (int)tempInventory[iii+5], (int)tempInventory[iii+6]));
		}
		// ToArray with typeof(Vector6) yields a typed array instead of object[], so the cast to
		// Vector6[] succeeds.
		finishAction((Vector6[])myVector.ToArray(typeof(Vector6)));
	}
}
