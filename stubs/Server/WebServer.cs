// Stand-in for the game's PHP web endpoints: an HttpListener on 127.0.0.1 that serves each
// endpoint netGod posts to by the file name at the end of the path (…/Game_Login.php), reading the
// form fields the client sends and answering in the exact text netGod parses (no trailing newline).
// The closed-alpha key gate stays: a right login answers -1 (key needed), every key is refused.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace StandInServer
{
    public sealed partial class WebServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly AccountStore store;

        public WebServer(int port, AccountStore store)
        {
            this.store = store;
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "web" }.Start();
        }

        public int Port { get; }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                string endpoint = path.Substring(path.LastIndexOf('/') + 1);
                var form = ReadForm(ctx.Request);
                string answer = Answer(endpoint, form);
                ctx.Response.StatusCode = answer == null ? 404 : 200;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not found");
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                Console.WriteLine("[web] " + endpoint + " " + Describe(form) + " -> " + (answer == null ? "404" : "\"" + answer + "\""));
            }
            catch (Exception e)
            {
                Console.WriteLine("[web] error: " + e.Message);
                try { ctx.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }

        private static string Describe(NameValueCollection form)
        {
            return string.Join("&", form.AllKeys.Where(k => k != null && k != "myform_pass" && k != "myform_hash")
                .Select(k => k.Replace("myform_", "") + "=" + form[k]));
        }

        /// <summary>The form fields of a request: the urlencoded body the WWW stand-in posts.</summary>
        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        private static int Int(NameValueCollection f, string field)
        {
            return int.TryParse(f[field]?.Trim(), out int v) ? v : 0;
        }

        private static bool Bool(NameValueCollection f, string field)
        {
            return bool.TryParse(f[field], out bool b) && b;
        }

        /// <summary>The text an endpoint answers; null for an unknown endpoint.</summary>
        public string Answer(string endpoint, NameValueCollection f)
        {
            string nick = f["myform_nick"] ?? string.Empty;
            string pass = f["myform_pass"] ?? string.Empty;
            Account me = store.Check(nick, pass);

            lock (store)
            {
                switch (endpoint)
                {
                    // ---- login, account, the key gate ----
                    case "Game_Login.php":
                        // -1: right name and password, but the account needs a closed-alpha key. Never 1.
                        return me != null ? "-1" : "0";
                    case "create_account.php":
                        return store.Create(nick, pass) != null ? "1" : "0";
                    case "is_mod.php":
                        return me != null && store.IsModerator(me.Name) ? "1" : "0";
                    case "Valid_Key.php":
                        return "0"; // every key is refused
                    case "update_key.php":
                        return "0"; // changes nothing

                    // ---- stats ----
                    case "Get_Gender.php":
                        return me == null ? "-1" : me.IsFemale ? "1" : "0";
                    case "Get_All_Stats.php":
                        return me == null ? "-1" : string.Join(",", Account.AllStatsOrder.Select(me.GetStat));
                    case "Get_Stat.php":
                        return me == null ? "-1" : me.GetStat(Int(f, "myform_stat")).ToString();
                    case "Set_Stat.php":
                        if (me == null) return "0";
                        me.Stats[Int(f, "myform_stat")] = Int(f, "myform_statValue");
                        return "1";

                    // ---- inventory ----
                    case "Get_All_Inventory.php":
                    {
                        if (me == null) return "-1";
                        var rows = me.Inventory.OrderBy(kv => kv.Key < 0 ? 1 : 0).ThenBy(kv => Math.Abs(kv.Key)).Select(kv => kv.Value).ToList();
                        // An empty inventory still answers one row (item -1, skipped by the reader): an empty text would not parse.
                        if (rows.Count == 0) rows.Add(new[] { -1, 0, 0, 0, 0, 0, 0 });
                        return string.Join(",", rows.SelectMany(r => r));
                    }
                    case "Get_Inventory.php":
                    {
                        if (me == null) return "-1";
                        int field = Int(f, "myform_id");
                        return me.Inventory.TryGetValue(Int(f, "myform_pos"), out var row) && field >= 0 && field < row.Length
                            ? row[field].ToString() : "-1";
                    }
                    case "update_item.php":
                    {
                        if (me == null) return "0";
                        var row = new[]
                        {
                            Int(f, "myform_inum"), Int(f, "myform_iq"), Int(f, "myform_ie"), Int(f, "myform_is"),
                            Int(f, "myform_iw"), Int(f, "myform_ib"), Int(f, "myform_irb"),
                        };
                        if (row[0] < 0) me.Inventory.Remove(row[3]);
                        else me.Inventory[row[3]] = row;
                        return "1";
                    }

                    // ---- friends ----
                    case "Get_Friend_Num.php":
                        return me == null ? "0" : me.Friends.Count.ToString();
                    case "Get_Friend.php":
                    {
                        int i = Int(f, "myform_fid");
                        return me != null && i >= 0 && i < me.Friends.Count ? me.Friends[i] : string.Empty;
                    }
                    case "set_friend.php":
                    {
                        int i = Int(f, "myform_fNum");
                        if (me == null || i < 0) return "0";
                        while (me.Friends.Count <= i) me.Friends.Add(string.Empty);
                        me.Friends[i] = f["myform_fName"] ?? string.Empty;
                        return "1";
                    }

                    // ---- warp keywords (each list one comma-joined string) ----
                    case "Get_KeywordsX.php": return me == null ? string.Empty : me.Keywords[0];
                    case "Get_KeywordsY.php": return me == null ? string.Empty : me.Keywords[1];
                    case "Get_KeywordsZ.php": return me == null ? string.Empty : me.Keywords[2];
                    case "add_keyword.php":
                        if (me == null) return "0";
                        me.Keywords[0] = f["myform_KeywordX"] ?? string.Empty;
                        me.Keywords[1] = f["myform_KeywordY"] ?? string.Empty;
                        me.Keywords[2] = f["myform_KeywordZ"] ?? string.Empty;
                        return "1";

                    // ---- quests: info 0 accepted, 1 completed, 2 stage; -1 unknown ----
                    case "Get_Quest.php":
                    {
                        if (me == null || !me.Quests.TryGetValue(Int(f, "myform_qid"), out var q)) return "-1";
                        switch (Int(f, "myform_id"))
                        {
                            case 0: return q.Accepted ? "1" : "0";
                            case 1: return q.Completed ? "1" : "0";
                            case 2: return q.Stage.ToString();
                            default: return "-1";
                        }
                    }
                    case "add_quest.php":
                        if (me == null) return "0";
                        me.Quests[Int(f, "myform_qID")] = new Quest
                        {
                            Accepted = Bool(f, "myform_hStarted"), Completed = Bool(f, "myform_hCompleted"), Stage = Int(f, "myform_qStage"),
                        };
                        return "1";

                    // ---- mail: type 0 message, 1 sender, 2 subject; -1 when there is none ----
                    case "Get_Mail.php":
                        return me == null ? "0" : me.Mail.Count.ToString();
                    case "Get_Message.php":
                    {
                        int pos = Int(f, "myform_pos");
                        if (me == null || pos < 0 || pos >= me.Mail.Count) return "-1";
                        var m = me.Mail[pos];
                        switch (Int(f, "myform_type"))
                        {
                            case 0: return m.Message;
                            case 1: return m.Sender;
                            case 2: return m.Subject;
                            default: return "-1";
                        }
                    }
                    case "add_mail.php":
                        if (me == null) return "0";
                        me.Mail.Add(new Mail { Sender = f["myform_target"] ?? string.Empty, Subject = f["myform_subject"] ?? string.Empty, Message = f["myform_message"] ?? string.Empty });
                        return "1";
                    case "delete_mail.php":
                    {
                        if (me == null) return "0";
                        int i = me.Mail.FindIndex(m => m.Subject == (f["myform_subject"] ?? string.Empty) && m.Message == (f["myform_message"] ?? string.Empty));
                        if (i < 0) return "0";
                        me.Mail.RemoveAt(i);
                        return "1";
                    }

                    // ---- guilds ----
                    case "create_guild.php":
                    {
                        string name = (f["myform_gName"] ?? string.Empty).Trim();
                        if (me == null || name.Length == 0 || store.Guilds.ContainsKey(name) || me.Guild.Length > 0) return "0";
                        var g = new Guild { Name = name, Type = f["myform_gType"] ?? string.Empty, Description = f["myform_gDescription"] ?? string.Empty, Leader = me.Name };
                        g.Members.Add(me.Name);
                        store.Guilds[name] = g;
                        me.Guild = name;
                        return "1";
                    }
                    case "disband_guild.php":
                    {
                        if (!store.Guilds.TryGetValue(f["myform_gName"] ?? string.Empty, out var g)) return "0";
                        foreach (var member in g.Members) { var a = store.Find(member); if (a != null) a.Guild = string.Empty; }
                        store.Guilds.Remove(g.Name);
                        return "1";
                    }
                    case "Join_Guild.php":
                    {
                        var a = store.Find(nick);
                        if (a == null || a.Guild.Length > 0 || !store.Guilds.TryGetValue(f["myform_guild"] ?? string.Empty, out var g)) return "0";
                        g.Members.Add(a.Name);
                        a.Guild = g.Name;
                        return "1";
                    }
                    case "leave_guild.php":
                    {
                        var a = store.Find(nick);
                        if (a == null || !store.Guilds.TryGetValue(f["myform_gName"] ?? string.Empty, out var g) || !g.Members.Remove(a.Name)) return "0";
                        a.Guild = string.Empty;
                        return "1";
                    }
                    case "inGuild.php":
                    {
                        var a = store.Find(nick);
                        return a != null && a.Guild.Length > 0 ? "1" : "0";
                    }
                    case "getGInfo.php":
                    {
                        // info 0 name, 1 type, 2 description, 3 leader, 4 member count
                        if (me == null || !store.Guilds.TryGetValue(me.Guild, out var g)) return string.Empty;
                        switch (Int(f, "myform_info"))
                        {
                            case 0: return g.Name;
                            case 1: return g.Type;
                            case 2: return g.Description;
                            case 3: return g.Leader;
                            case 4: return g.Members.Count.ToString();
                            default: return string.Empty;
                        }
                    }
                }
            }
            return null;
        }
    }
}
