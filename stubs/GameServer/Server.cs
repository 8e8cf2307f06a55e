// Stand-in for the game's server (not available here): an in-process HTTP server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// Answers the game's requests under /apple from users kept in memory (and in saveFile, when
    /// given) and the shipped data tables. Requests are handled one at a time on the listener's
    /// thread.
    /// </summary>
    public class Server
    {
        // RewardType / ItemType values in the data tables (3, no ads, in the shop table)
        const int RewardJewel = 1;
        const int RewardBubble = 2;

        const int NewUserJewel = 100;
        const int ErrNotEnoughJewel = 2032;     // the client's own "not enough jewels" text
        const int ErrAdsReward = 2040;          // the client's own "ad reward failed" text

        static readonly JsonSerializerOptions SaveOptions = new JsonSerializerOptions { IncludeFields = true };

        public bool RequireUpdate;

        /// <summary>
        /// Test hook: when not 0, the next answer carries this code (and no result) instead.
        /// </summary>
        public volatile int NextError;

        public string BaseUrl { get; private set; }

        readonly string _saveFile;
        readonly object _lock = new object();
        readonly Dictionary<int, User> _users = new Dictionary<int, User>();
        int _nextUserKey = 1;
        HttpListener _listener;
        Thread _thread;

        Table_Shop _shop;
        Table_BubbleData _bubbles;
        Table_Advertisement _ads;
        Table_Achievement _acv;
        Table_DailyPrize _prizes;
        List<int> _prizeKeys;
        Dictionary<int, List<int>> _acvOrder;   // category -> its achievement keys in order
        object[] _playBalance;

        public class User
        {
            public int UserKey;
            public string OSID;
            public string Token;
            public int Jewel = NewUserJewel;
            public int BestScore;
            public int LastBubbleKey = 1;
            public int NoAds;
            public int AdvCnt;
            public List<int> Bubbles = new List<int> { 1 };
            public int PrizeKey;
            public DateTime PrizeTime;              // when the current daily prize can be claimed
            public int[] Acv = new int[4];          // current achievement of categories 1-4
            public bool[] Claimed = new bool[4];    // its reward was taken (the category's last one)
            public int[] Count = new int[3];        // games played, best score, most jewels in a game
            public int AcvClaims;                   // achievement rewards taken (unlocks Challenge bubbles)
            public string AdvKey;
            public int AdvAd;
            public DateTime AdvDay;                 // AdvCnt counts this day's ads
        }

        public Server(string saveFile = null)
        {
            _saveFile = saveFile;
        }

        public void Start()
        {
            LoadTables();
            if (_saveFile != null && File.Exists(_saveFile))
            {
                foreach (var user in JsonSerializer.Deserialize<List<User>>(File.ReadAllText(_saveFile), SaveOptions))
                {
                    _users[user.UserKey] = user;
                    _nextUserKey = Math.Max(_nextUserKey, user.UserKey + 1);
                }
            }

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port + "/apple";
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Close();
            _thread.Join();
            _listener = null;
        }

        void LoadTables()
        {
            _shop = new Table_Shop();
            _shop.LoadData(Asset("ShopData"));
            _bubbles = new Table_BubbleData();
            _bubbles.LoadData(Asset("BubbleDataData"));
            _ads = new Table_Advertisement();
            _ads.LoadData(Asset("AdvertisementData"));
            _acv = new Table_Achievement();
            _acv.LoadData(Asset("AchievementData"));
            _prizes = new Table_DailyPrize();
            _prizes.LoadData(Asset("DailyPrizeData"));
            var balance = new Table_PlayBalanceSpeed();
            balance.LoadData(Asset("PlayBalanceSpeedData"));

            _prizeKeys = _prizes.AllKeys;
            _acvOrder = _acv.Data.Values.GroupBy(a => a.Category).ToDictionary(g => g.Key,
                g => g.OrderBy(a => a.CategoryOrderNo).ThenBy(a => a.AchievementKey).Select(a => a.AchievementKey).ToList());
            _playBalance = balance.AllKeys.Select(k => balance[k])
                .Select(b => (object)new { b.Xposition, b.LineSpeed, b.BubbleSpeed, b.Angle }).ToArray();
        }

        static TextAsset Asset(string name)
        {
            return Resources.Load("DataTable/" + name) as TextAsset;
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                object answer;
                lock (_lock)
                {
                    answer = Answer(context.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(body));
                }
                if (answer == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception e)
            {
                // An exception must not end the listener's thread (nor the process).
                Console.Error.WriteLine("GameServer: " + e.Message);
                try
                {
                    response.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        object Answer(string path, NameValueCollection form)
        {
            int error = NextError;
            if (error != 0)
            {
                NextError = 0;
                return Reply(error);
            }
            Func<User, NameValueCollection, object> handler;
            switch (path)
            {
                case "/apple/version/appver":
                    return Reply(0, new { Required = RequireUpdate, BaseUrl, Version = form["version"] ?? "", Check = false });
                case "/apple/user/joinuser":
                    return Saved(Join(form));
                case "/apple/user/userlogin":
                    return Saved(Login(form));
                case "/apple/user/syncaccount": handler = Sync; break;
                case "/apple/play/playresult": handler = PlayResult; break;
                case "/apple/shop/shopitem": handler = ShopItem; break;
                case "/apple/shop/gameitem": handler = GameItem; break;
                case "/apple/reward/dailyprize": handler = DailyPrize; break;
                case "/apple/reward/acvreward": handler = AcvReward; break;
                case "/apple/adverts/setadverts": handler = SetAdverts; break;
                case "/apple/adverts/resultadverts": handler = ResultAdverts; break;
                default:
                    return null;
            }

            // Unknown user key: ERR_USERNOTFOUND; token not the one of the user's last login or
            // join: ERR_DBERROR.
            User user;
            if (!_users.TryGetValue(Int(form, "userkey"), out user))
            {
                return Reply((int)API_ERROR.ERR_USERNOTFOUND);
            }
            if (user.Token == null || form["token"] != user.Token)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            return Saved(handler(user, form));
        }

        object Saved(object answer)
        {
            if (_saveFile != null)
            {
                File.WriteAllText(_saveFile, JsonSerializer.Serialize(_users.Values.ToList(), SaveOptions));
            }
            return answer;
        }

        static object Reply(int code, object result = null)
        {
            if (result == null)
            {
                return new { Code = code, Msg = "" };
            }
            return new { Code = code, Msg = "", Result = result };
        }

        static int Int(NameValueCollection form, string name)
        {
            int value;
            int.TryParse(form[name], out value);
            return value;
        }

        User ByOsid(string osid)
        {
            return _users.Values.FirstOrDefault(u => u.OSID == osid);
        }

        object Join(NameValueCollection form)
        {
            string osid = (form["osid"] ?? "").Trim();
            var user = osid.Length > 0 ? ByOsid(osid) : null;
            int code = (int)enumReturnCode.S_USER_EXIST;
            if (user == null)
            {
                code = (int)enumReturnCode.S_OK;
                user = new User { UserKey = _nextUserKey++, PrizeKey = _prizeKeys[0], PrizeTime = DateTime.UtcNow.AddSeconds(_prizes[_prizeKeys[0]].CoolTime) };
                user.OSID = osid.Length > 0 ? osid : "guest-" + user.UserKey;
                for (int c = 1; c <= 4; c++)
                {
                    user.Acv[c - 1] = _acvOrder[c][0];
                }
                _users[user.UserKey] = user;
            }
            user.Token = Guid.NewGuid().ToString("N");
            return Reply(code, new
            {
                user.UserKey, user.OSID, user.Token, user.Jewel, user.BestScore, user.LastBubbleKey,
                NoADS = user.NoAds, Character = Bubbles(user.Bubbles)
            });
        }

        object Login(NameValueCollection form)
        {
            var user = ByOsid((form["osid"] ?? "").Trim());
            if (user == null)
            {
                return Reply((int)API_ERROR.ERR_USERNOTFOUND);
            }
            user.Token = Guid.NewGuid().ToString("N");
            if (user.AdvDay != DateTime.Today)
            {
                user.AdvDay = DateTime.Today;
                user.AdvCnt = 0;
            }
            var result = UserFields(user);
            result["PlayBalance"] = _playBalance;
            return Reply(0, result);
        }

        /// <summary>
        /// Links the signed-in guest (gid) to the account osid, keeping its records. An osid that
        /// already has a user answers S_USER_EXIST with that user instead.
        /// </summary>
        object Sync(User guest, NameValueCollection form)
        {
            string osid = (form["osid"] ?? "").Trim();
            if (osid.Length == 0 || form["gid"] != guest.OSID)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            var user = ByOsid(osid);
            int code = (int)enumReturnCode.S_USER_EXIST;
            if (user == null)
            {
                code = (int)enumReturnCode.S_OK;
                user = guest;
                user.OSID = osid;
            }
            user.Token = Guid.NewGuid().ToString("N");
            return Reply(code, UserFields(user));
        }

        Dictionary<string, object> UserFields(User user)
        {
            return new Dictionary<string, object>
            {
                ["UserKey"] = user.UserKey,
                ["Token"] = user.Token,
                ["OSID"] = user.OSID,
                ["Jewel"] = user.Jewel,
                ["BestScore"] = user.BestScore,
                ["LastBubbleKey"] = user.LastBubbleKey,
                ["NoAds"] = user.NoAds,
                ["AdvCnt"] = user.AdvCnt,
                ["Bubble"] = Bubbles(user.Bubbles),
                ["Acv"] = new[] { Acv(user, 1), Acv(user, 2), Acv(user, 3), Acv(user, 4) },
                ["DailyPrize"] = new { user.PrizeKey, CoolTime = Math.Max(0, (int)Math.Ceiling((user.PrizeTime - DateTime.UtcNow).TotalSeconds)) },
            };
        }

        static object[] Bubbles(IEnumerable<int> keys)
        {
            return keys.Select(k => (object)new { BubbleKey = k }).ToArray();
        }

        object Acv(User user, int category)
        {
            return new { AcvKey = user.Acv[category - 1], Progress = Progress(user, category), Status = Status(user, category) };
        }

        // Games played, best score in a game, most jewels in a game, bubbles owned
        static int Progress(User user, int category)
        {
            return category == (int)enumAchieveTypes.GetBubbles ? user.Bubbles.Count : user.Count[category - 1];
        }

        // 0 = in progress, 1 = reward claimable, 2 = reward taken
        int Status(User user, int category)
        {
            if (user.Claimed[category - 1])
            {
                return 2;
            }
            return Progress(user, category) >= _acv[user.Acv[category - 1]].RequireCount ? 1 : 0;
        }

        static bool AddBubble(User user, int key)
        {
            if (user.Bubbles.Contains(key))
            {
                return false;
            }
            user.Bubbles.Add(key);
            return true;
        }

        object PlayResult(User user, NameValueCollection form)
        {
            int score = Int(form, "score");
            int jewel = Int(form, "jewel");
            int bubble = Int(form, "bubblekey");
            bool best = score > user.BestScore;
            if (best)
            {
                user.BestScore = score;
            }
            user.Jewel += jewel;
            if (user.Bubbles.Contains(bubble))
            {
                user.LastBubbleKey = bubble;
            }
            user.Count[0]++;
            user.Count[1] = Math.Max(user.Count[1], score);
            user.Count[2] = Math.Max(user.Count[2], jewel);
            return Reply(0, new { Best = best, user.Jewel, Acv = new[] { Acv(user, 1), Acv(user, 2), Acv(user, 3) } });
        }

        object ShopItem(User user, NameValueCollection form)
        {
            var row = _shop[Int(form, "shopkey")];
            if (row == null)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            int noAds = -1;
            int jewel = -1;
            if (row.RewardType == RewardJewel)
            {
                user.Jewel += row.RewardValue;
                jewel = user.Jewel;
            }
            else
            {
                user.NoAds = 1;
                noAds = 1;
            }
            return Reply(0, new { NoAds = noAds, Jewel = jewel });
        }

        object GameItem(User user, NameValueCollection form)
        {
            int key = Int(form, "bubblekey");
            var row = _bubbles[key];
            if (row == null || user.Bubbles.Contains(key))
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            // The client checks the price first and applies this answer whatever its code, so a
            // refusal still carries the jewel total and an empty bubble list.
            if (user.Jewel < row.LimitValue)
            {
                return Reply(ErrNotEnoughJewel, new { Bubble = new object[0], user.Jewel });
            }
            user.Jewel -= row.LimitValue;
            AddBubble(user, key);
            return Reply(0, new { Bubble = Bubbles(new[] { key }), user.Jewel, Acv = new[] { Acv(user, 4) } });
        }

        object DailyPrize(User user, NameValueCollection form)
        {
            if (Int(form, "prizekey") != user.PrizeKey)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            var row = _prizes[user.PrizeKey];
            var result = new Dictionary<string, object>();
            if (row.RewardType == RewardBubble)
            {
                result["Jewel"] = 0;
                result["Bubble"] = Bubbles(new[] { row.RewardValue });
                if (AddBubble(user, row.RewardValue))
                {
                    result["Acv"] = new[] { Acv(user, 4) };
                }
            }
            else
            {
                user.Jewel += row.RewardValue;
                result["Jewel"] = user.Jewel;
            }
            user.PrizeKey = _prizeKeys[(_prizeKeys.IndexOf(user.PrizeKey) + 1) % _prizeKeys.Count];
            user.PrizeTime = DateTime.UtcNow.AddSeconds(_prizes[user.PrizeKey].CoolTime);
            result["DailyPrizeKey"] = user.PrizeKey;
            return Reply(0, result);
        }

        /// <summary>
        /// Takes the reward of a claimable current achievement; the category's next achievement
        /// becomes current (its last one stays current, marked taken). Challenge bubbles whose
        /// LimitValue the number of rewards taken reaches come with it.
        /// </summary>
        object AcvReward(User user, NameValueCollection form)
        {
            int key = Int(form, "acvkey");
            var row = _acv[key];
            int c = row == null ? 0 : row.Category;
            if (c < 1 || c > 4 || user.Acv[c - 1] != key || Status(user, c) != 1)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            var result = new Dictionary<string, object>();
            var acvs = new List<object>();
            user.Claimed[c - 1] = true;
            user.AcvClaims++;
            var bubbles = _bubbles.Data.Values
                .Where(b => b.LimitType == (int)enumBubbleUnlockType.Challenge && b.LimitValue <= user.AcvClaims)
                .Select(b => b.BubbleKey).ToList();
            if (row.RewardType == RewardBubble)
            {
                bubbles.Add(row.RewardValue);
            }
            else
            {
                user.Jewel += row.RewardValue;
            }
            bubbles = bubbles.Where(k => AddBubble(user, k)).ToList();
            if (bubbles.Count > 0)
            {
                result["Bubble"] = Bubbles(bubbles);
                if (c != (int)enumAchieveTypes.GetBubbles)
                {
                    acvs.Add(Acv(user, 4));
                }
            }
            var order = _acvOrder[c];
            int next = order.IndexOf(key) + 1;
            if (next < order.Count)
            {
                user.Acv[c - 1] = order[next];
                user.Claimed[c - 1] = false;
            }
            acvs.Add(Acv(user, c));
            result["Jewel"] = user.Jewel;
            result["NewAcvKey"] = user.Acv[c - 1];
            result["Acv"] = acvs;
            return Reply(0, result);
        }

        object SetAdverts(User user, NameValueCollection form)
        {
            int ad = Int(form, "advkey");
            if (_ads[ad] == null)
            {
                return Reply((int)API_ERROR.ERR_DBERROR);
            }
            user.AdvKey = Guid.NewGuid().ToString("N");
            user.AdvAd = ad;
            return Reply(0, new { UserAdvKey = user.AdvKey });
        }

        object ResultAdverts(User user, NameValueCollection form)
        {
            if (user.AdvKey == null || form["useradvkey"] != user.AdvKey)
            {
                return Reply(ErrAdsReward);
            }
            user.Jewel += _ads[user.AdvAd].ItemValue;
            user.AdvCnt++;
            user.AdvKey = null;
            return Reply(0, new { user.Jewel, user.AdvCnt });
        }
    }
}
