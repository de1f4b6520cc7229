// Stand-in for the back-end HTTP server of the CALMEVIA30 handheld client: login, server time, self-update,
// WAV files and every "requestparam" the screens send. Replies are computed from data.xml and the state that
// the submits record in memory (reset at each start). Usage: mono CALMEVIA.Server.exe [port] [datafile] [exe].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace CALMEVIA.Server
{
    /// <summary>
    /// One line of a waybill's history. ToString gives the text sent as each orderFlow tag of a
    /// tracking reply, for example "2024-01-02 08:30:00 &lt;branch&gt; &lt;text&gt;
    /// 操作人：&lt;user&gt;", with Branch already resolved to a name, not an id.
    /// </summary>
    public class Event
    {
        public DateTime Time;
        public string Branch, Text, User;
        public override string ToString() { return Time.ToString("yyyy-MM-dd HH:mm:ss") + " " + Branch + " " + Text + " 操作人：" + User; }
    }

    /// <summary>A waybill and its recorded state (see the state codes at the top of data.xml).</summary>
    public class Waybill
    {
        /// <summary>
        /// State holds one of the Desc keys. At and To hold branch ids: the branch the waybill is
        /// in and the branch it was last sent to. Courier is the courier it was handed to; Sorted
        /// is the courier named in data.xml, reported on sorting and hand-over.
        /// </summary>
        public string Cwb, Supplier, Dest, Consignee, Type, Sorted, State, At, To, Courier, Driver, Truck, Bale, Pod;
        /// <summary>
        /// Fee is the amount to collect and Payback the amount to refund. Paid is set only by a
        /// successful delivery result and is what Statistics sums for successes.
        /// </summary>
        public double Fee, Payback, Paid;
        /// <summary>
        /// Scans counts piece scans during a single hand-over of a multi-piece waybill; Deliver
        /// sets it back to 0 once the last piece is scanned.
        /// </summary>
        public int Pieces, Scans;
        /// <summary>
        /// Set to yesterday at load when data.xml names a courier, and to now on each hand-over.
        /// Statistics splits today's hand-overs from older ones by its date.
        /// </summary>
        public DateTime Handed;
        /// <summary>
        /// Load seeds one or two entries; Book and Scan append in time order, so the last entry is
        /// the latest event, as cwbtrack_submit expects.
        /// </summary>
        public List<Event> History = new List<Event>();
    }

    /// <summary>
    /// Every request to /dmp/login and /dmp/submit is handled under the gate lock against in-memory
    /// state. This state is rebuilt from data.xml by Load and is lost when the process ends.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// A generic list entry from data.xml, filed under its element name (branch, customer,
        /// driver, courier, truck, reason kinds). Type is compared as "1" to "4" for branches, and
        /// Wav is appended to "/wav/".
        /// </summary>
        class Rec { public string Id, Name, Type, Wav, Branch; }
        /// <summary>
        /// Rights is returned unchanged as menuids at login. Branch is the id that imports and list
        /// filters treat as the user's own branch.
        /// </summary>
        class User { public string Login, Password, Name, Branch, Rights; }
        /// <summary>
        /// Stock-take state of one branch. Stock is the snapshot of waybills in stock when the take
        /// began. Counted holds the scanned ones that were in that snapshot; More holds the scanned
        /// ones that were not.
        /// </summary>
        class Session { public HashSet<string> Stock, Counted = new HashSet<string>(), More = new HashSet<string>(); }
        /// <summary>
        /// Carries a finished reply. Handlers throw it to stop at any depth; Submit and Multi catch
        /// it and send its reply unchanged.
        /// </summary>
        class Fail : Exception { public R Reply; public Fail(R r) { Reply = r; } }

        class Q
        {
            /// <summary>
            /// Query and form parameters merged in Serve, keyed case-insensitively.
            /// </summary>
            public Dictionary<string, string> P;
            /// <summary>
            /// The user owning the authtoken; it stays null when the token is unknown, and the
            /// request is then refused before any handler runs.
            /// </summary>
            public User U;
            /// <summary>
            /// Key is the client's value that groups requests into one open batch; an absent key is
            /// "", which is a key like any other. Host is the request authority, used to build
            /// popup URLs.
            /// </summary>
            public string Key, Batch, Host;
            /// <summary>
            /// A missing parameter reads as "" and values are trimmed, so handlers compare strings
            /// without null checks.
            /// </summary>
            public string this[string n] { get { string v; return P.TryGetValue(n, out v) ? v.Trim() : ""; } }
        }

        /// <summary>A reply: statuscode, errorinfo, responsebatchno, the sound tags of scans, then the body.</summary>
        class R
        {
            /// <summary>
            /// "000000" marks success; every other code is a failure. Batch stays null, and its tag
            /// absent, for login, lists built outside Submit, and refused tokens or requests.
            /// </summary>
            public string Code = "000000", Info = "", Batch;
            /// <summary>
            /// Set by Ok and Err. It adds the success or failure wav tags that scan screens play,
            /// and on failure also the vibration flag.
            /// </summary>
            public bool Sound;
            public StringBuilder B = new StringBuilder();
            /// <summary>
            /// Values go through Convert with the invariant culture, so numbers use '.' as the
            /// decimal point; then they are escaped.
            /// </summary>
            public R T(string tag, object v) { B.Append('<').Append(tag).Append('>').Append(Esc(Convert.ToString(v, Inv))).Append("</").Append(tag).Append('>'); return this; }
            /// <summary>
            /// Appends markup unescaped; used for wrapper elements and for fragments already built
            /// by T.
            /// </summary>
            public R X(string raw) { B.Append(raw); return this; }
            public override string ToString()
            {
                // The header is built in a fresh R so that its tags precede the body that handlers
                // appended to B.
                var r = new R().T("statuscode", Code).T("errorinfo", Info);
                if (Batch != null) r.T("responsebatchno", Batch);
                if (Sound) r.T("wavPath", Code == "000000" ? "/wav/success.wav" : "/wav/fail.wav");
                // A failing scan reply therefore carries wavPath, errorinfovediurl and
                // shouldShock=true, while a successful one carries only wavPath.
                if (Sound && Code != "000000") r.T("errorinfovediurl", "/wav/fail.wav").T("shouldShock", "true");
                return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><response>" + r.B + B + "</response>";
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Waybill state codes and their display texts. D looks a code up here directly, so every
        /// state in data.xml and every state a handler assigns must be one of these keys.
        /// </summary>
        static readonly Dictionary<string, string> Desc = new Dictionary<string, string> {
            { "N", "已录入" }, { "PK", "已提货" }, { "IN", "已入库" }, { "OUT", "出库在途" }, { "AR", "已到站" }, { "DL", "派送中" },
            { "OK", "配送成功" }, { "LV", "分站滞留" }, { "BK", "已退货" }, { "NB", "上门拒退" }, { "BO", "退货在途" },
            { "BI", "退货入库" }, { "TI", "中转入库" }, { "SO", "已退供应商" }, { "SR", "供应商拒收返库" } };
        /// <summary>
        /// States in which a waybill counts as lying in branch At's stock. Sorting scans require
        /// one of them, and stock takes snapshot the waybills in them.
        /// </summary>
        const string Stocked = "IN,AR,LV,BK,BI,TI,SR";

        /// <summary>
        /// Serve runs on pool threads; Login and Submit run inside this lock, so the collections
        /// below change under one request at a time.
        /// </summary>
        readonly object gate = new object();
        /// <summary>
        /// Records by element name in file order. List(kind) and Transfer depend on that order, for
        /// example for the first branch of type "4".
        /// </summary>
        readonly Dictionary<string, List<Rec>> recs = new Dictionary<string, List<Rec>>();
        readonly List<User> users = new List<User>();
        readonly List<Waybill> all = new List<Waybill>();
        /// <summary>
        /// authtoken to user. Each login adds a new token and none is removed, so earlier tokens of
        /// a user keep working.
        /// </summary>
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        /// <summary>
        /// key to its open batch number, so that successive scans from one screen land in one batch
        /// until Finish or a stock-take end removes it.
        /// </summary>
        readonly Dictionary<string, string> current = new Dictionary<string, string>();
        /// <summary>
        /// batch number to the number of counted scans; an entry exists for every number Batch ever
        /// issued, which is what Batch checks a client's batchno against.
        /// </summary>
        readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        /// <summary>
        /// branch id to its running stock take; at most one take per branch, shared by all users.
        /// </summary>
        readonly Dictionary<string, Session> stock = new Dictionary<string, Session>();
        /// <summary>
        /// requestparam, lower case, to handler; filled by the constructor.
        /// </summary>
        readonly Dictionary<string, Func<Q, R>> H;
        /// <summary>
        /// version and dataExe come from the update element, and wavs from the wavs element. argExe
        /// is the third command-line argument and takes precedence in ExeFile.
        /// </summary>
        string version = "1.0", wavs = "", dataExe, argExe;
        /// <summary>
        /// Grows with each new batch for the life of the process and is never reset, so batch
        /// numbers stay distinct even across days.
        /// </summary>
        int seq;
        HttpListener http;

        /// <summary>One line per login/submit: time, user, requestparam, waybill(s), statuscode, errorinfo.</summary>
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// When true, each Record line is also written to the console; Main turns it on.
        /// </summary>
        public bool Echo;

        /// <summary>
        /// Arguments: port (default 18080), data file (default data.xml beside the program), and an
        /// optional exe to offer for update.
        /// </summary>
        static void Main(string[] a)
        {
            // int.Parse throws on a non-numeric port, ending the program before anything starts.
            int port = a.Length > 0 ? int.Parse(a[0]) : 18080;
            string data = a.Length > 1 ? a[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            Start(port, data, a.Length > 2 ? a[2] : null).Echo = true;
            Console.WriteLine("CALMEVIA.Server listening on http://127.0.0.1:" + port + "/dmp/ with " + data);
            // The listener thread is a background thread, so this endless sleep is what keeps the
            // process alive.
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Loads the data file and starts answering http://127.0.0.1:port/dmp/ on a background thread.</summary>
        public static Server Start(int port, string dataPath, string exePath = null)
        {
            // Load runs before the listener starts, so a missing or malformed data file throws
            // here before the port is taken.
            var s = new Server();
            s.Load(dataPath);
            s.argExe = exePath;
            s.http = new HttpListener();
            // Only URLs under /dmp/ on the loopback address reach the server; Serve matches paths
            // that still include the /dmp/ prefix.
            s.http.Prefixes.Add("http://127.0.0.1:" + port + "/dmp/");
            s.http.Start();
            new Thread(s.Loop) { IsBackground = true }.Start();
            return s;
        }

        /// <summary>
        /// Closing the listener makes GetContext throw, which ends Loop.
        /// </summary>
        public void Stop() { http.Close(); }

        /// <summary>The recorded state of a waybill, or null.</summary>
        public Waybill Find(string cwb) { return all.FirstOrDefault(w => w.Cwb == cwb); }

        /// <summary>
        /// Takes one request at a time and hands each one to the thread pool, so a slow reply does
        /// not block accepting the next request.
        /// </summary>
        void Loop()
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                try { c = http.GetContext(); } catch { break; }
                // c is declared inside the loop, so each queued work item captures its own
                // context.
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        void Serve(HttpListenerContext c)
        {
            try
            {
                // Query and body parameters share this map; a body parameter with the same name as
                // a query parameter overwrites it, because the body is parsed second.
                var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The path is lower-cased so that routes match in any case. The query is taken
                // from RawUrl so that Parse does all the decoding itself.
                string raw = c.Request.RawUrl, path = c.Request.Url.AbsolutePath.ToLowerInvariant(), type = "text/xml; charset=UTF-8";
                if (raw.IndexOf('?') >= 0) Parse(raw.Substring(raw.IndexOf('?') + 1), p);
                if (c.Request.HasEntityBody)
                    using (var rd = new StreamReader(c.Request.InputStream, Encoding.UTF8)) Parse(rd.ReadToEnd(), p);
                byte[] body = null;
                // Every .wav name gets the same silent clip, so all wav URLs in replies resolve.
                if (path.StartsWith("/dmp/wav/") && path.EndsWith(".wav")) { body = SilentWav(); type = "audio/wav"; }
                else if (path == "/dmp/uppda/calmevia30.xml") body = Utf8(UpdateXml());
                else if (path == "/dmp/uppda/calmevia30.exe") { string f = ExeFile(); body = f == null ? null : File.ReadAllBytes(f); type = "application/octet-stream"; }
                else if (path == "/dmp/login") lock (gate) body = Utf8(Login(p));
                else if (path == "/dmp/submit") lock (gate) body = Utf8(Submit(p, c.Request.Url.Authority));
                // 404 when no route matched, or when the exe route found no file.
                c.Response.StatusCode = body == null ? 404 : 200;
                c.Response.ContentType = type;
                if (body != null) { c.Response.ContentLength64 = body.Length; c.Response.OutputStream.Write(body, 0, body.Length); }
                c.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // The response may already have been closed or partly sent, so this second attempt
                // may fail and its failure is ignored.
                try { c.Response.StatusCode = 500; c.Response.Close(); } catch { }
            }
        }

        /// <summary>
        /// Splits form encoding into the map. For example "a=1&amp;b&amp;c=x%20y" gives a="1", b=""
        /// and c="x y". Empty items are skipped, and a repeated name keeps its last value.
        /// </summary>
        static void Parse(string s, Dictionary<string, string> p)
        {
            foreach (string item in s.Split('&'))
            {
                if (item == "") continue;
                int i = item.IndexOf('=');
                p[Dec(i < 0 ? item : item.Substring(0, i))] = i < 0 ? "" : Dec(item.Substring(i + 1));
            }
        }

        /// <summary>
        /// '+' becomes a space before unescaping, so an encoded plus survives: "a+b%2Bc" becomes "a
        /// b+c".
        /// </summary>
        static string Dec(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
        /// <summary>
        /// Escapes only what element text needs; null becomes "". Replacing '&amp;' first keeps the
        /// later entities from being escaped twice.
        /// </summary>
        static string Esc(string s) { return (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"); }
        /// <summary>
        /// UTF-8 without a byte order mark, so the bytes start with the XML declaration itself.
        /// </summary>
        static byte[] Utf8(string s) { return new UTF8Encoding(false).GetBytes(s); }
        /// <summary>
        /// At most two decimals, with no trailing zeros: 3 gives "3", 12.5 gives "12.5", and 10.126
        /// gives "10.13".
        /// </summary>
        static string F(double d) { return d.ToString("0.##", Inv); }
        /// <summary>
        /// Missing or unparsable amounts count as 0, so an empty payment field simply adds nothing
        /// to the sum.
        /// </summary>
        static double Num(string s) { double d; return double.TryParse(s, NumberStyles.Float, Inv, out d) ? d : 0; }
        /// <summary>
        /// The client sends "", "-1" or "0" for "nothing chosen", so an id of "0" can never be
        /// chosen.
        /// </summary>
        static bool Given(string v) { return v != "" && v != "-1" && v != "0"; }
        /// <summary>
        /// Wrapping both sides in commas matches whole items only: Has("N,PK", "N") is true and
        /// Has("N,PK", "K") is false. A list of "*" matches every state.
        /// </summary>
        static bool Has(string list, string s) { return list == "*" || ("," + list + ",").Contains("," + s + ","); }

        static byte[] SilentWav()
        {
            // 0.2 s × 8000 samples/s × 2 bytes = 3200 bytes of zero samples.
            int n = 3200; // 0.2 s of 8 kHz 16-bit mono silence
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // The RIFF size counts everything after its own field: 36 header bytes plus n data
            // bytes.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // fmt chunk: size 16, PCM, 1 channel, 8000 Hz, byte rate 16000 (8000 × 2), block align
            // 2, 16 bits.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
            return ms.ToArray();
        }

        // The exe offered for update: command line, else data.xml, else the installed client, else one beside the server.
        string ExeFile()
        {
            // The first non-empty path that exists wins. null means no exe, which gives a 404 for
            // the download and the MD5 of empty content in the update XML.
            foreach (string f in new[] { argExe, dataExe, "/ResidentFlash/CALMEVIA30/CALMEVIA30.exe", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALMEVIA30.exe") })
                if (!string.IsNullOrEmpty(f) && File.Exists(f)) return f;
            return null;
        }

        /// <summary>
        /// The client compares version and md5 with its own copy; the hash is computed from the
        /// file on each request, so replacing the exe takes effect without a restart.
        /// </summary>
        string UpdateXml()
        {
            string f = ExeFile();
            // The hash is written as 32 lower-case hex digits, two per byte.
            byte[] h = MD5.Create().ComputeHash(f == null ? new byte[0] : File.ReadAllBytes(f));
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><update><version>" + Esc(version) + "</version><md5>"
                + string.Concat(h.Select(b => b.ToString("x2"))) + "</md5></update>";
        }

        /// <summary>
        /// Two passes: lists and users first, then waybills. The history texts of waybills can then
        /// look up customer and branch names whatever the element order in the file.
        /// </summary>
        void Load(string path)
        {
            var d = new XmlDocument();
            d.Load(path);
            var els = d.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
            // Returns null for a missing attribute (GetAttribute alone would give ""), which lets
            // the ?? defaults below apply.
            Func<XmlElement, string, string> a = (e, n) => e.HasAttribute(n) ? e.GetAttribute(n) : null;
            foreach (var e in els)
            {
                // The exe path is taken relative to the data file's folder, not the current
                // directory.
                if (e.Name == "update") { version = a(e, "version") ?? "1.0"; string x = a(e, "exe"); dataExe = string.IsNullOrEmpty(x) ? null : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), x); }
                else if (e.Name == "wavs") wavs = e.InnerText.Trim();
                else if (e.Name == "user") users.Add(new User { Login = a(e, "login"), Password = a(e, "password"), Name = a(e, "name"), Branch = a(e, "branch"), Rights = a(e, "rights") });
                else if (e.Name != "cwb" && a(e, "id") != null) List(e.Name).Add(new Rec { Id = a(e, "id"), Name = a(e, "name"), Type = a(e, "type"), Wav = a(e, "wav"), Branch = a(e, "branch") });
            }
            // Loaded events and hand-overs are dated yesterday, so Statistics counts loaded
            // hand-overs as older than today.
            DateTime y = DateTime.Now.AddDays(-1);
            foreach (var e in els.Where(e => e.Name == "cwb"))
            {
                var w = new Waybill {
                    Cwb = a(e, "no"), Supplier = a(e, "supplier"), Dest = a(e, "dest"), Consignee = a(e, "consignee") ?? "", Type = a(e, "type") ?? "配送",
                    Fee = Num(a(e, "fee")), Payback = Num(a(e, "payback")), Pieces = int.Parse(a(e, "pieces") ?? "1"), Sorted = a(e, "sorted"),
                    State = a(e, "state") ?? "N", At = a(e, "at"), To = a(e, "to"), Courier = a(e, "courier"), Driver = a(e, "driver"), Truck = a(e, "truck"), Bale = a(e, "bale") };
                // Only waybills that already have a courier get a hand-over time; the others keep
                // DateTime.MinValue, which Statistics never reads because it skips waybills
                // without a courier.
                if (w.Courier != null) w.Handed = y;
                w.History.Add(new Event { Time = y, Branch = Name("customer", w.Supplier), Text = "订单录入，收件人" + w.Consignee + "，目的站" + Name("branch", w.Dest), User = "系统" });
                // A waybill loaded past state N also gets an event for its current state, at
                // branch At.
                if (w.State != "N") w.History.Add(new Event { Time = y, Branch = Name("branch", w.At), Text = D(w), User = "系统" });
                all.Add(w);
            }
        }

        /// <summary>
        /// Creates an empty list on first use, so an unknown kind yields an empty list rather than
        /// an error.
        /// </summary>
        List<Rec> List(string kind) { List<Rec> l; if (!recs.TryGetValue(kind, out l)) recs[kind] = l = new List<Rec>(); return l; }
        /// <summary>
        /// A null id and an unknown id both give null.
        /// </summary>
        Rec Get(string kind, string id) { return id == null ? null : List(kind).FirstOrDefault(r => r.Id == id); }
        /// <summary>
        /// An unknown record gives an empty name, so the texts built from it never contain "null".
        /// </summary>
        string Name(string kind, string id) { var r = Get(kind, id); return r == null ? "" : r.Name; }

        /// <summary>
        /// Waybills on the move (picked up, outbound, returning, returned to the supplier) name the
        /// branch they were sent to; the others name the branch they are at. For example, OUT with
        /// To set gives "出库在途（发往&lt;To name&gt;）".
        /// </summary>
        string D(Waybill w)
        {
            bool away = Has("PK,OUT,BO,SO", w.State);
            return Desc[w.State] + (away && w.To != null ? "（发往" + Name("branch", w.To) + "）" : !away && w.At != null ? "（" + Name("branch", w.At) + "）" : "");
        }

        /// <summary>
        /// Returns rather than throws, so callers write "throw Err(...)"; callers that need a reply
        /// without throwing take .Reply.
        /// </summary>
        static Fail Err(string code, string info) { return new Fail(new R { Code = code, Info = info, Sound = true }); }
        static R Ok(string info) { return new R { Info = info, Sound = true }; }

        /// <summary>
        /// An empty number answers 200004 and an unknown number 200001.
        /// </summary>
        Waybill Need(string cwb)
        {
            if (cwb == "") throw Err("200004", "请输入单号");
            return Find(cwb) ?? throw Err("200001", cwb + "单号不存在");
        }

        // A chosen list item: a missing one is refused when the screen makes it mandatory (label given).
        Rec Opt(Q q, string param, string kind, string label = null)
        {
            string v = q[param];
            // Nothing chosen: refused when the list is mandatory (label given), otherwise null.
            if (!Given(v)) { if (label != null) throw Err("200004", "请选择" + label); return null; }
            // A chosen id that does not exist is refused even when the list is optional.
            return Get(kind, v) ?? throw Err("200004", (label ?? param) + " " + v + " 不存在");
        }

        /// <summary>
        /// For example, driver "D" and no truck give "，司机D".
        /// </summary>
        static string Carrier(Rec driver, Rec truck) { return (driver != null ? "，司机" + driver.Name : "") + (truck != null ? "，车辆" + truck.Name : ""); }

        string Login(Dictionary<string, string> p)
        {
            string n, pw;
            p.TryGetValue("j_username", out n); p.TryGetValue("j_password", out pw);
            // The login name is trimmed; the password is compared as sent.
            var u = users.FirstOrDefault(x => x.Login == (n ?? "").Trim());
            R r;
            if (u == null || u.Password != pw) r = new R { Code = "100001", Info = "用户名或密码错误" };
            else
            {
                // A new 32-hex-digit token each time; the client sends it back as authtoken on
                // each submit.
                string t = Guid.NewGuid().ToString("N");
                tokens[t] = u;
                r = new R { Info = "登录成功" }.T("serverversion", version).T("username", u.Login).T("authtoken", t)
                    .T("realname", u.Name).T("branchname", Name("branch", u.Branch)).T("menuids", u.Rights);
            }
            // Failed logins are logged too, with the name as entered.
            Record(n, "login", "", r);
            return r.ToString();
        }

        string Submit(Dictionary<string, string> p, string host)
        {
            var q = new Q { P = p, Host = host };
            // Lower-cased to match H's keys, so requestparam is case-insensitive.
            string rp = q["requestparam"].ToLowerInvariant();
            // Server time needs no token and is neither batched nor logged.
            if (rp == "servertime") return new R().T("body", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).ToString();
            Func<Q, R> f;
            R r;
            q.Key = q["key"];
            // The token is checked before routing, so an unknown request with a bad token still
            // answers 100002.
            if (!tokens.TryGetValue(q["authtoken"], out q.U)) r = Err("100002", "登录已失效，请重新登录").Reply;
            else if (!H.TryGetValue(rp, out f)) r = Err("100003", "未知请求：" + rp).Reply;
            else
            {
                // The batch is chosen before the handler runs, so counts[q.Batch] always exists
                // inside handlers.
                q.Batch = Batch(q);
                // Only Fail is caught here; any other exception reaches Serve and becomes an HTTP
                // 500.
                try { r = f(q); } catch (Fail x) { r = x.Reply; }
                // Failures carry the batch number too, so the client can send it back as batchno
                // with its next scan.
                r.Batch = q.Batch;
            }
            Record(q.U == null ? "?" : q.U.Login, rp, q["cwb"] + q["cwbs"], r);
            return r.ToString();
        }

        void Record(string user, string rp, string cwb, R r)
        {
            // For example "08:30:12 alice warehouseimport_submit A1 -> 000000 A1入库扫描成功…".
            string line = DateTime.Now.ToString("HH:mm:ss") + " " + user + " " + rp + " " + cwb + " -> " + r.Code + " " + r.Info;
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        // The batch of a key: the one the client sends back if known, else the key's open batch, else a new one.
        string Batch(Q q)
        {
            // A batchno that this server issued is adopted as the key's open batch; an unknown one
            // is ignored.
            string b = q["batchno"];
            if (b != "" && counts.ContainsKey(b)) return current[q.Key] = b;
            if (current.TryGetValue(q.Key, out b)) return b;
            // "PC", the date as yyMMdd and a four-digit sequence: the 3rd batch since start gets
            // the suffix 0003. The counter is not reset daily.
            b = "PC" + DateTime.Now.ToString("yyMMdd") + (++seq).ToString("0000");
            counts[b] = 0;
            return current[q.Key] = b;
        }

        /// <summary>
        /// The event's branch is the given one, else the waybill's branch, else the user's. A
        /// counted event advances the batch's running number, which Scan reports as "本批第n票".
        /// </summary>
        int Book(Q q, Waybill w, string text, string where = null, bool count = true)
        {
            w.History.Add(new Event { Time = DateTime.Now, Branch = Name("branch", where ?? w.At ?? q.U.Branch), Text = text, User = q.U.Name });
            return count ? ++counts[q.Batch] : counts[q.Batch];
        }

        /// <summary>One waybill step: the state must be in "from"; act checks (throws) and records; the state becomes "to".</summary>
        R Scan(Q q, string cwb, string from, string to, string verb, Func<Waybill, string> act, bool count = true)
        {
            var w = Need(cwb);
            // A waybill already in the target state counts as a repeat (200002) rather than a
            // wrong state, unless the target state is itself allowed as a start. Scanning IN twice
            // gives 200002.
            if (to != null && w.State == to && !Has(from, to)) throw Err("200002", w.Cwb + "重复扫描，当前状态：" + D(w));
            if (!Has(from, w.State)) throw Err("200003", w.Cwb + "当前状态为" + D(w) + "，不能" + verb);
            // act validates and may throw, which leaves State unchanged; some handlers change
            // fields inside act before it succeeds, so act order matters.
            string detail = act(w);
            // A null target keeps the state; label, remark and delivery-result scans use it, and
            // Pod sets the state itself.
            if (to != null) w.State = to;
            // Booked after the state change, so the event's branch reflects an At that act has
            // just changed.
            int n = Book(q, w, verb + detail, null, count);
            // printinfo names the branch a waybill was sent to when it is in OUT or BO, otherwise
            // its destination.
            return Ok(w.Cwb + verb + "成功" + detail + (count ? "（本批第" + n + "票）" : "")).T("printinfo", Name("branch", Has("OUT,BO", w.State) ? w.To : w.Dest));
        }

        // Several waybills (cwbs=a,b,c): errorinfo "cwb_message,cwb_message", messages without ',' and '_'.
        R Multi(Q q, Func<string, R> one)
        {
            // The combined reply starts as a success; its Info and Code are replaced after the
            // loop.
            var r = Ok("");
            var msgs = new List<string>();
            int ok = 0;
            foreach (string c in q["cwbs"].Split(',').Select(s => s.Trim()).Where(s => s != ""))
            {
                R x;
                // ok counts only the waybills whose handler returned. Each successful reply
                // contributes its body up to and including its first </printinfo> (12 characters);
                // failed replies contribute no body.
                try { x = one(c); ok++; string b = x.B.ToString(); r.X(b.Substring(0, b.IndexOf("</printinfo>") + 12)); } catch (Fail f) { x = f.Reply; }
                // The leading waybill number is dropped so that it is not repeated: "A1当前状态…"
                // becomes "A1_当前状态…".
                string m = x.Info.StartsWith(c) ? x.Info.Substring(c.Length) : x.Info;
                // The ',' and '_' inside messages become '，' and '-', so the client can split the
                // list on ',' and each item on its first '_'.
                msgs.Add(c + "_" + m.Replace(",", "，").Replace("_", "-"));
            }
            // An empty or all-comma cwbs is refused like a missing number.
            if (msgs.Count == 0) throw Err("200004", "请输入单号");
            r.Info = string.Join(",", msgs);
            // 200100 as soon as one waybill fails, even when others succeeded; their changes are
            // kept.
            r.Code = ok == msgs.Count ? "000000" : "200100";
            return r;
        }

        /// <summary>
        /// Builds
        /// &lt;item&gt;&lt;idTag&gt;id&lt;/idTag&gt;&lt;nameTag&gt;name&lt;/nameTag&gt;&lt;/item&gt;
        /// for each record that passes the filter, in file order.
        /// </summary>
        R List(string kind, string item, string idTag, string nameTag, Func<Rec, bool> f = null)
        {
            var r = new R();
            foreach (var x in List(kind).Where(x => f == null || f(x)))
                r.X("<" + item + ">").T(idTag, x.Id).T(nameTag, x.Name).X("</" + item + ">");
            return r;
        }

        Server()
        {
            H = new Dictionary<string, Func<Q, R>> {
                // lists
                { "selectdriverlist", q => List("driver", "user", "userid", "username") },
                { "selectcustomerlist", q => List("customer", "customer", "customerid", "customername") },
                { "selectbranchlist_forexport", q => List("branch", "branch", "branchid", "branchname", b => b.Type == "2" || b.Type == "4") },
                { "selectkufangbranchlist_forkdkexport", q => List("branch", "branch", "branchid", "branchname", b => b.Type == "1" && b.Id != q.U.Branch) },
                { "selecttuihuobranchlist_forthexport", q => List("branch", "branch", "branchid", "branchname", b => b.Type == "3") },
                { "selectbranchlist_forscanstock", q => List("branch", "branch", "branchid", "branchname") },
                { "selecttrucklist", q => List("truck", "truck", "truckid", "truckno") },
                { "selecttransreasonlist_fortransexport", q => List("transreason", "reason", "reasonid", "reasoncontent") },
                { "selectdeliverlist_forbranchdeliver", q => {
                    // When the user's branch has couriers, only they are listed; when it has none,
                    // all couriers are.
                    bool mine = List("courier").Any(c => c.Branch == q.U.Branch);
                    return List("courier", "user", "userid", "username", c => !mine || c.Branch == q.U.Branch); } },
                { "selectpodresultlist_forpod", q => List("podresult", "podresult", "podresultid", "podresultname") },
                { "selectbackreasonlist_forpod", q => List("backreason", "reason", "reasonid", "reasoncontent") },
                { "selectleavedreasonlist_forpod", q => List("leavedreason", "reason", "reasonid", "reasoncontent") },
                { "selectpodremarklist_forpod", q => List("podremark", "reason", "reasonid", "reasoncontent") },
                { "selectwavfiles_submit", q => new R().T("wavfilenames", wavs) },

                // import side
                { "warehouse_catchcargo_submit", q => {
                    // Mandatory, so c is never null below.
                    var c = Opt(q, "customerid", "customer", "供应商");
                    return Scan(q, q["cwb"], "N", "PK", "提货扫描", w => {
                        // The supplier is checked before the driver, so a wrong supplier answers
                        // 200005 even when the driver id is unknown too.
                        if (w.Supplier != c.Id) throw Err("200005", w.Cwb + "不是" + c.Name + "的订单");
                        var dr = Opt(q, "driverid", "driver");
                        w.Driver = dr == null ? null : dr.Id;
                        return "，供应商" + c.Name + Carrier(dr, null); }); } },
                { "warehouseimport_submit", q => {
                    // Optional here: without a customer, any supplier's waybill is accepted.
                    var c = Opt(q, "customerid", "customer");
                    return Scan(q, q["cwb"], "N,PK", "IN", "入库扫描", w => {
                        if (c != null && w.Supplier != c.Id) throw Err("200005", w.Cwb + "不是" + c.Name + "的订单");
                        var dr = Opt(q, "driverid", "driver");
                        // The waybill now lies at the scanning user's branch.
                        w.At = q.U.Branch;
                        return "，入" + Name("branch", w.At) + Carrier(dr, null); }); } },
                { "warehouseimport_submit_forremark", q => Scan(q, q["cwb"], "IN", null, "入库备注", w => {
                    int k, n;
                    // csremarkid 1 to 3 picks a fixed text, so 2 gives "：超大"; 4 needs multicwbnum
                    // and sets the piece count used at hand-over.
                    if (!int.TryParse(q["csremarkid"], out k) || k < 1 || k > 4) throw Err("200004", "备注类型错误");
                    if (k < 4) return "：" + new[] { "破损", "超大", "超重" }[k - 1];
                    if (!int.TryParse(q["multicwbnum"], out n) || n < 1) throw Err("200004", "件数错误");
                    w.Pieces = n;
                    return "：多件，共" + n + "件"; }, false) },
                { "warehouse_finishcargo_submit", q => Finish(q, "提货") },
                { "warehouse_finishimport_submit", q => Finish(q, "入库") },
                { "customerbackimport_submit", q => Scan(q, q["cwb"], "SO", "SR", "供应商拒收返库", w => "，入" + Name("branch", w.At)) },
                { "backbranchimport_submit", q => Scan(q, q["cwb"], "BO", "BI", "退货入库", w => {
                    var dr = Opt(q, "driverid", "driver");
                    // The waybill lands at the branch it was sent to.
                    w.At = w.To;
                    return "，入" + Name("branch", w.At) + Carrier(dr, null); }) },
                { "transbranchimport_submit", q => Scan(q, q["cwb"], "OUT", "TI", "中转入库", w => {
                    var dr = Opt(q, "driverid", "driver");
                    w.At = w.To;
                    return "，入" + Name("branch", w.At) + Carrier(dr, null); }) },

                // label, sorting
                { "warehouse_printbar_submit", q => Names(Scan(q, q["cwb"], "*", null, "打印标签", w => ""), q, true) },
                { "warehouse_scancwbbranch_submit", q => Names(Scan(q, q["cwb"], Stocked, null, "理货扫描", w => "，目的站" + Name("branch", w.Dest)), q)
                    .T("nowbranchtype", Get("branch", q.U.Branch) == null ? "" : Get("branch", q.U.Branch).Type) },

                // export side
                { "warehouseexport_submit", Export },
                { "branchbackexport_submit", q => Scan(q, q["cwb"], "BK,LV,AR", "BO", "退货出站", w => {
                    // With no branch chosen, the first branch of type "1" in file order is used.
                    var b = Opt(q, "branchid", "branch") ?? List("branch").First(x => x.Type == "1");
                    return Out(q, w, b, null); }) },
                { "branchtransexport_submit", q => {
                    // The reason is mandatory; the target is the first type-"4" branch, else the
                    // waybill's destination (see Transfer).
                    var rs = Opt(q, "reasonid", "transreason", "中转原因");
                    return Scan(q, q["cwb"], "AR,LV", "OUT", "中转出站", w => Out(q, w, Transfer(w), rs)); } },
                { "backbranchexport_submit", q => {
                    var b = Opt(q, "branchid", "branch", "站点");
                    return Scan(q, q["cwb"], "BI", "OUT", "退货再投", w => Out(q, w, b, null)); } },
                { "transbranchexport_submit", q => {
                    var b = Opt(q, "branchid", "branch", "目的站");
                    return Scan(q, q["cwb"], "TI", "OUT", "中转出库", w => Out(q, w, b, null)); } },
                { "backtocustomerexport_submit", q => {
                    var c = Opt(q, "customerid", "customer");
                    return Scan(q, q["cwb"], "BI,IN,SR", "SO", "退供应商出库", w => {
                        if (c != null && w.Supplier != c.Id) throw Err("200005", w.Cwb + "不是" + c.Name + "的订单");
                        return "，退回" + Name("customer", w.Supplier); }); } },
                { "popup_cancel", q => { var w = Need(q["cwb"]); Book(q, w, "取消出库"); throw Err("200011", w.Cwb + "已取消出库，当前状态：" + D(w)); } },

                // branch arrival, hand-over
                { "branchimport_submit", q => Arrive(q, q["cwb"]) },
                { "branchimportbatch_submit", q => Multi(q, c => Arrive(q, c)) },
                { "branchdeliver_submit", q => Deliver(q, Opt(q, "deliverid", "courier", "小件员"), q["cwb"], false) },
                { "branchdeliverbatch_submit", q => { var c = Opt(q, "deliverid", "courier", "小件员"); return Multi(q, x => Deliver(q, c, x, true)); } },

                // delivery results, statistics, tracking
                { "deliverpod_forquery", q => {
                    var w = Need(q["cwb"]);
                    // Querying is refused under the same rules as a result: the waybill must be
                    // out for delivery, and with the speaking courier.
                    Mine(q, w);
                    return Ok(w.Cwb + " " + w.Consignee + " " + w.Type + " 应收" + F(w.Fee) + "元").T("cwb", w.Cwb).T("receivablefee", F(w.Fee))
                        .T("paybackfee", F(w.Payback)).T("consigneename", w.Consignee).T("cwbordertype", w.Type); } },
                { "deliverpod_submit", q => {
                    var res = Opt(q, "podresultid", "podresult", "配送结果");
                    // The four amounts in Pod's order: cash, POS, cheque, other.
                    return Scan(q, q["cwb"], "DL", null, "反馈", w => Pod(q, w, res, new[] { Num(q["receivedfeecash"]), Num(q["receivedfeepos"]), Num(q["receivedfeecheque"]), Num(q["receivedfeeother"]) })); } },
                { "deliverpod_submit_batch", PodBatch },
                { "deliverpod_statistics", Statistics },
                { "cwbtrack_submit", q => {
                    var w = Need(q["cwb"]);
                    // The latest event goes in the single track tags; the full history follows as
                    // orderFlow tags, oldest first.
                    var l = w.History.Last();
                    var r = Ok(w.Cwb + " " + w.Consignee + "，目的站" + Name("branch", w.Dest) + "，当前状态：" + D(w)).T("cwb", w.Cwb)
                        .T("trackdatetime", l.Time.ToString("yyyy-MM-dd HH:mm:ss")).T("trackevent", l.Text).T("branchname", l.Branch);
                    foreach (var e in w.History) r.T("orderFlow", e.ToString());
                    return r; } },

                // stock take
                { "stockscan_query", q => {
                    var b = Opt(q, "branchid", "branch", "站点");
                    Session s;
                    // A running take is reused, so repeated queries keep their progress. A new
                    // take snapshots the stocked waybills at the branch at that moment.
                    if (!stock.TryGetValue(b.Id, out s))
                        stock[b.Id] = s = new Session { Stock = new HashSet<string>(all.Where(w => Has(Stocked, w.State) && w.At == b.Id).Select(w => w.Cwb)) };
                    return Ok(b.Name + "盘点中，库存" + s.Stock.Count + "票，已扫" + s.Counted.Count + "票").T("stockcwbnum", s.Stock.Count); } },
                { "stockscan_submit", q => {
                    var b = Opt(q, "branchid", "branch", "站点");
                    // Scanning needs a take started by stockscan_query; otherwise it answers
                    // 200003.
                    var s = Open(b);
                    var w = Need(q["cwb"]);
                    // A number already scanned in this take is refused, whether it was in stock or
                    // extra.
                    if (s.Counted.Contains(w.Cwb) || s.More.Contains(w.Cwb)) throw Err("200002", w.Cwb + "重复扫描");
                    bool more = !s.Stock.Contains(w.Cwb);
                    (more ? s.More : s.Counted).Add(w.Cwb);
                    // Booked at the counted branch and not counted in the batch.
                    Book(q, w, more ? "盘点多货" : "库存盘点扫描", b.Id, false);
                    // The extra waybill stays recorded in More, yet the reply is a failure
                    // (200006) so the handheld signals it.
                    if (more) throw Err("200006", w.Cwb + "不在" + b.Name + "库存中（多货），当前状态：" + D(w));
                    return Ok(w.Cwb + "盘点成功（已扫" + s.Counted.Count + "/" + s.Stock.Count + "票）").T("cwb", w.Cwb); } },
                { "stockscan_cancel", q => {
                    var b = Opt(q, "branchid", "branch", "站点");
                    Open(b);
                    // Both the branch's take and the key's batch are dropped, so the next query
                    // starts a new take.
                    stock.Remove(b.Id); current.Remove(q.Key);
                    return Ok(b.Name + "盘点已取消"); } },
                { "stockscan_finish_submit", q => {
                    var b = Opt(q, "branchid", "branch", "站点");
                    var s = Open(b);
                    stock.Remove(b.Id); current.Remove(q.Key);
                    // lesscwbnum is the number of snapshot waybills never scanned: 50 in stock
                    // with 47 counted gives 3.
                    return Ok(b.Name + "盘点完成").T("successcwbnum", s.Counted.Count).T("morecwbnum", s.More.Count).T("lesscwbnum", s.Stock.Count - s.Counted.Count); } },
            };
        }

        Session Open(Rec b)
        {
            Session s;
            if (!stock.TryGetValue(b.Id, out s)) throw Err("200003", b.Name + "未开始盘点");
            return s;
        }

        R Finish(Q q, string what)
        {
            // Reads the count before dropping the key's batch; the key's next request opens a new
            // batch unless the client sends a known batchno.
            int n = counts[q.Batch];
            current.Remove(q.Key);
            return Ok("本批" + what + "完成，共" + n + "票");
        }

        // The destination branch and courier of a waybill (label print, sorting).
        // A label printed at the waybill's own station names its courier instead of the station.
        R Names(R r, Q q, bool label = false)
        {
            // Runs only on a reply that Scan returned, so the waybill exists and w is not null.
            var w = Find(q["cwb"]);
            // The courier it was handed to wins; otherwise the courier named by sorted.
            var c = Get("courier", w.Courier ?? w.Sorted);
            // When a label is printed at the destination and a courier is known, the station name
            // is left empty so the label shows the courier.
            var b = label && c != null && w.Dest == q.U.Branch ? null : Get("branch", w.Dest);
            return r.T("cwb", w.Cwb).T("cwbbranchname", b == null ? "" : b.Name).T("cwbbranchnamewav", b == null ? "" : "/wav/" + b.Wav)
                .T("cwbdelivername", c == null ? "" : c.Name).T("cwbdelivernamewav", c == null ? "" : "/wav/" + c.Wav).T("cwbreceivablefee", F(w.Fee));
        }

        /// <summary>
        /// The first branch of type "4" in file order, else the waybill's destination.
        /// </summary>
        Rec Transfer(Waybill w) { return List("branch").FirstOrDefault(x => x.Type == "4") ?? Get("branch", w.Dest); }

        string Out(Q q, Waybill w, Rec b, Rec reason)
        {
            // Sending to the branch the waybill is already in is refused.
            if (b.Id == w.At) throw Err("200004", w.Cwb + "已在" + b.Name);
            var dr = Opt(q, "driverid", "driver");
            var tr = Opt(q, "truckid", "truck");
            string bale = Given(q["baleno"]) ? q["baleno"] : null;
            // Driver, truck and bale are overwritten on each dispatch; one not chosen clears the
            // earlier value.
            w.To = b.Id; w.Driver = dr == null ? null : dr.Id; w.Truck = tr == null ? null : tr.Id; w.Bale = bale;
            return "，发往" + b.Name + Carrier(dr, tr) + (bale != null ? "，包号" + bale : "") + (reason != null ? "，原因：" + reason.Name : "");
        }

        // Warehouse export (all WarehouseExportForm modes but 3, and the bale screen). A station other than the
        // waybill's destination needs the user's confirmation: popup, booked only by its okUrl (confirmflag=1).
        R Export(Q q)
        {
            var rs = Opt(q, "reasonid", "transreason");
            // With a reason this is a transfer from IN, AR or LV; without one, a plain export from
            // IN or SR.
            return Scan(q, q["cwb"], rs != null ? "IN,AR,LV" : "IN,SR", "OUT", rs != null ? "中转出站" : "出库扫描", w => {
                // Without a chosen branch, the target is the transfer branch for a transfer and
                // the destination otherwise.
                var b = Opt(q, "branchid", "branch") ?? (rs != null ? Transfer(w) : Get("branch", w.Dest));
                // Confirmation is asked only for a plain export to a type-"2" branch that is
                // neither the destination nor the current branch, and only when confirmflag is not
                // 1.
                if (q["confirmflag"] != "1" && rs == null && b.Type == "2" && b.Id != w.Dest && b.Id != w.At)
                {
                    string u = "http://" + q.Host + "/dmp/submit?requestparam=", text = w.Cwb + "的目的站是" + Name("branch", w.Dest) + "，确定发往" + b.Name + "？";
                    // Copies the other parameters, so the ok request repeats this scan exactly;
                    // the excluded names are added back explicitly or carried in the URL path.
                    string args = string.Concat(q.P.Where(kv => !Has("requestparam,authtoken,confirmflag,batchno", kv.Key.ToLowerInvariant()))
                        .Select(kv => "&" + Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
                    var r = Err("200010", w.Cwb + "目的站与所选站点不一致，请确认").Reply;
                    // The ok URL carries confirmflag=1 and this batch, so the confirmed scan joins
                    // the same batch; the cancel URL carries the key so that the cancel books into
                    // that key's batch.
                    r.X("<popupConfig>").T("text", text).T("okText", "确定").T("okUrl", u + "warehouseexport_submit" + args + "&confirmflag=1&batchno=" + q.Batch)
                        .T("cancelText", "取消").T("cancelUrl", u + "popup_cancel&cwb=" + Uri.EscapeDataString(w.Cwb) + "&key=" + Uri.EscapeDataString(q.Key)).X("</popupConfig>");
                    // Thrown so that neither state nor batch count changes until the user
                    // confirms.
                    throw new Fail(r);
                }
                return Out(q, w, b, rs);
            });
        }

        R Arrive(Q q, string cwb)
        {
            // OUT to AR: the waybill arrives at the branch it was sent to.
            return Scan(q, cwb, "OUT", "AR", "到货", w => {
                string bale = Given(q["baleno"]) ? q["baleno"] : null;
                // When a bale is given, the waybill must have been dispatched in that bale.
                if (bale != null && w.Bale != bale) throw Err("200007", w.Cwb + "不在包号" + bale + "中");
                var dr = Opt(q, "driverid", "driver");
                w.At = w.To;
                return "，" + Name("branch", w.At) + (bale != null ? "，包号" + bale : "") + Carrier(dr, null);
            });
        }

        // Hand-over to a courier; a waybill of several pieces answers 200029 until every piece was scanned once.
        R Deliver(Q q, Rec c, string cwb, bool batch)
        {
            var r = Scan(q, cwb, "AR,LV", "DL", "领货", w => {
                // Single scans count pieces. With Pieces 3, the first scan sets Scans to 1 and
                // answers 200029, the second sets 2 and answers 200029, and the third reaches 3
                // and completes. The state stays AR or LV in between.
                if (!batch && w.Pieces > 1 && ++w.Scans < w.Pieces)
                {
                    Book(q, w, "领货扫描第" + w.Scans + "件（共" + w.Pieces + "件）", null, false);
                    throw new Fail(Err("200029", w.Cwb + "一票多件，已扫描" + w.Scans + "件，共" + w.Pieces + "件").Reply
                        .T("cwbsendcarnum", w.Pieces).T("cwbscannum", w.Scans).T("cwbyipiaoduojianwav", "/wav/yipiaoduojian.wav"));
                }
                // The piece count is reset, so a later hand-over starts from zero again.
                w.Scans = 0; w.Courier = c.Id; w.Handed = DateTime.Now;
                return "，派送员" + c.Name;
            });
            // Find succeeds because Scan returned. Sorted names the courier planned in data.xml,
            // which may differ from the courier actually chosen.
            var s = Get("courier", Find(cwb).Sorted);
            return r.T("cwb", cwb).T("cwbdelivername", c.Name).T("cwbdelivernamewav", "/wav/" + c.Wav).T("cwbdelivernamesorted", s == null ? "" : s.Name);
        }

        // The courier a P07/P08 request speaks for (username = real name); null = not a courier (sees all).
        Rec Courier(Q q)
        {
            // The username parameter is matched against courier names; without it, the logged-in
            // user's real name is used.
            string n = q["username"] != "" ? q["username"] : q.U.Name;
            return List("courier").FirstOrDefault(c => c.Name == n);
        }

        void Mine(Q q, Waybill w)
        {
            // Only waybills out for delivery take a result; when the requester is a courier, the
            // waybill must be theirs.
            if (w.State != "DL") throw Err("200003", w.Cwb + "当前状态为" + D(w) + "，不能反馈");
            var c = Courier(q);
            if (c != null && c.Id != w.Courier) throw Err("200003", w.Cwb + "不是" + c.Name + "的派送单");
        }

        string Reason(Q q, string param, string kind)
        {
            var r = Opt(q, param, kind);
            // Empty when no reason was chosen, so the caller can append it either way.
            return r == null ? "" : "，原因：" + r.Name;
        }

        // Records a delivery result; pay = cash, POS, cheque, other (null: the batch's full payment).
        string Pod(Q q, Waybill w, Rec res, double[] pay)
        {
            Mine(q, w);
            // The remark reuses Reason's text, with "原因" replaced by "备注".
            string d = "：" + res.Name, rm = Reason(q, "podremarkid", "podremark").Replace("原因", "备注");
            switch (res.Name)
            {
                case "配送成功":
                    // In batch mode (pay null) the full fee counts as collected.
                    double sum = pay == null ? w.Fee : pay.Sum();
                    // Amounts must match to within half a cent, except that 上门换 orders may collect
                    // less. For Fee 100, cash 60 plus POS 40 passes, and 90 answers 200008.
                    if (Math.Abs(sum - w.Fee) > 0.005 && !(sum < w.Fee && w.Type == "上门换"))
                        throw Err("200008", w.Cwb + "实收" + F(sum) + "元与应收" + F(w.Fee) + "元不符");
                    string[] ways = { "现金", "POS", "支票", "其他" };
                    int k;
                    // Batch results must name a payment method from 1 to 4, since no amounts were
                    // sent.
                    if (pay == null && (!int.TryParse(q["paywayid"], out k) || k < 1 || k > 4)) throw Err("200004", "请选择支付方式");
                    if (pay == null) d += "，" + ways[int.Parse(q["paywayid"]) - 1];
                    else for (int i = 0; i < 4; i++) if (pay[i] != 0) d += "，" + ways[i] + F(pay[i]) + "元";
                    if (w.Payback != 0) d += "，应退" + F(w.Payback) + "元";
                    w.Paid = sum; w.State = "OK";
                    break;
                case "全部退货":
                case "部分退货":
                    // 上门退 orders cannot be returned this way; they use 上门拒退 instead.
                    if (w.Type == "上门退") throw Err("200003", w.Cwb + "是上门退订单，不能" + res.Name);
                    d += Reason(q, "backreasonid", "backreason");
                    w.State = "BK";
                    break;
                case "分站滞留":
                    d += Reason(q, "leavedreasonid", "leavedreason");
                    w.State = "LV";
                    break;
                case "上门拒退":
                    if (w.Type != "上门退") throw Err("200003", w.Cwb + "不是上门退订单");
                    w.State = "NB";
                    break;
                // Results are matched by their Chinese names from data.xml, so any other name is
                // refused.
                default: throw Err("200004", "未知配送结果" + res.Name);
            }
            w.Pod = res.Name;
            return d + rm;
        }

        R PodBatch(Q q)
        {
            var res = Opt(q, "podresultid", "podresult", "配送结果");
            var r = Multi(q, c => Scan(q, c, "DL", null, "反馈", w => Pod(q, w, res, null)));
            // Failed items are those whose message lacks "反馈成功". Each becomes "cwb@message;":
            // stray '@' is removed, ';' becomes '；' and the separator '_' becomes '@'. Multi
            // already turned other '_' into '-'. For example "A1_…不能反馈" becomes "A1@…不能反馈;".
            var fails = r.Info.Split(',').Where(m => !m.Contains("反馈成功")).Select(m => m.Replace("@", "").Replace(";", "；").Replace("_", "@") + ";").ToList();
            // Always a success reply: Multi's 200100 code is replaced by the success and failure
            // counts.
            var ok = Ok(res.Name + "：成功" + (r.Info.Split(',').Length - fails.Count) + "票，失败" + fails.Count + "票");
            return ok.T("successcwbnum", r.Info.Split(',').Length - fails.Count).T("failcwbinfo", string.Concat(fails));
        }

        R Statistics(Q q)
        {
            var c = Courier(q);
            // Only waybills that have been handed to a courier, limited to the requesting
            // courier's own when the requester is a courier.
            var ws = all.Where(w => w.Courier != null && (c == null || w.Courier == c.Id)).ToList();
            Func<string, IEnumerable<Waybill>> st = s => ws.Where(w => Has(s, w.State));
            Func<IEnumerable<Waybill>, string> amount = s => F(s.Sum(w => w.Fee));
            // Handed today counts as delivered today; anything handed earlier, including waybills
            // loaded with a courier, counts as left over.
            var today = ws.Where(w => w.Handed.Date == DateTime.Today);
            var old = ws.Where(w => w.Handed.Date < DateTime.Today);
            // The success amount sums Paid; every other amount sums Fee. podnoconfirm counts every
            // waybill that already has a result.
            return Ok((c == null ? "全部派送员" : c.Name) + "归班统计")
                .T("delivercwbnum", today.Count()).T("delivercwbamount", amount(today))
                .T("leavednopodcwbnum", old.Count()).T("leavednopodcwbamount", amount(old))
                .T("successcwbnum", st("OK").Count()).T("successcwbamount", F(st("OK").Sum(w => w.Paid)))
                .T("backcwbnum", st("BK,NB").Count()).T("backcwbamount", amount(st("BK,NB")))
                .T("leavedcwbnum", st("LV").Count()).T("leavedcwbamount", amount(st("LV")))
                .T("nopodcwbnum", st("DL").Count()).T("nopodcwbamount", amount(st("DL")))
                .T("podnoconfirmcwb", st("OK,BK,NB,LV").Count()).T("podnoconfirmcwbamount", amount(st("OK,BK,NB,LV")));
        }
    }
}
