// Stand-in for the backend servers, which are not rebuilt.
// One HttpListener on 127.0.0.1 answering the routes the Unity scripts call, with state kept in memory.
using System.Globalization;
using System.Net;
using System.Security;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Backend;

public class Unit { public int idunits; public string description, reference_db, unityname, ip_externo, ip_local, porta_mysql; }
public class User { public int login, idusertype; public string password, Nome, reference_db; }
public class Item { public string appearName, resourceName, group; public int cost; }
public class Profile { public string idUser, idUnit, actualItens, boughtItens; public int coins; }
public class Robot { public string robot_id, db, password; public int idunits, idusers, idusertype, micro; }
public class Data { public Unit[] units; public User[] users; public Item[] catalogue; public string[] answers; public Profile[] profiles; }

public class StandInServer : IDisposable
{
    static readonly Dictionary<int, StandInServer> running = new();
    static readonly JsonSerializerOptions json = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly byte[] png = Media.BlankPng(), wav = Media.ToneWav();

    readonly HttpListener listener = new();
    readonly int port;
    readonly Data data;
    readonly object gate = new();
    readonly HashSet<string> tokens = new(), audioIds = new();
    readonly Dictionary<string, Profile> profiles = new();
    readonly Dictionary<string, Robot> robots = new();

    public string Url { get; }

    public static StandInServer Start(int port = 1337)
    {
        lock (running)
        {
            if (!running.TryGetValue(port, out var s)) running[port] = s = new StandInServer(port);
            return s;
        }
    }

    StandInServer(int port)
    {
        this.port = port;
        Url = "http://127.0.0.1:" + port;
        data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), json);
        foreach (var p in data.profiles ?? Array.Empty<Profile>()) profiles[p.idUser + "/" + p.idUnit] = p;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Loop) { IsBackground = true, Name = "StandInServer" }.Start();
    }

    public void Dispose()
    {
        lock (running) if (running.TryGetValue(port, out var s) && s == this) running.Remove(port);
        try { listener.Close(); } catch (ObjectDisposedException) { }
    }

    void Loop()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    record Reply(int Code, string Type, byte[] Body);
    static Reply Json(int code, object o) => new(code, "application/json", JsonSerializer.SerializeToUtf8Bytes(o, json));
    static Reply Text(int code, string s, string type = "text/plain") => new(code, type + "; charset=utf-8", Encoding.UTF8.GetBytes(s));
    static readonly Reply NotFound = Text(404, "not found");

    void Handle(HttpListenerContext ctx)
    {
        var res = ctx.Response;
        try
        {
            var req = ctx.Request;
            var body = new MemoryStream();
            req.InputStream.CopyTo(body);
            var form = Media.ParseForm(req.ContentType, body.ToArray());
            Reply r;
            lock (gate) r = Route(req.HttpMethod, req.Url.AbsolutePath, form, req.Headers["token"]);
            Send(res, r);
        }
        catch (Exception e)
        {
            try { Send(res, Text(500, e.Message)); } catch { }
        }
        finally { try { res.Close(); } catch { } }
    }

    static void Send(HttpListenerResponse res, Reply r)
    {
        res.StatusCode = r.Code;
        res.ContentType = r.Type;
        res.ContentLength64 = r.Body.Length;
        res.OutputStream.Write(r.Body);
    }

    static string F(List<FormPart> form, string name) => form.LastOrDefault(p => p.Name == name)?.Text;
    static bool Int(List<FormPart> form, string name, out int v) => int.TryParse(F(form, name), out v);

    Reply Route(string m, string path, List<FormPart> form, string token)
    {
        bool get = m == "GET", post = m == "POST";
        const string img = "/ixnenoGamesResources/CustomizeIxneno/", audio = "/api/chattime/recognizeAudio/", face = "/api/alexa/recognizeFace/";
        if (get && path == "/api/units/ListLogin") return Json(200, new { status = 200, response = data.units });
        if (post && path == "/api/users/authUser") return Auth(form);
        if (path.StartsWith("/api/customize/")) return Customize(m, path[15..], form, token);
        if (get && path.StartsWith(img) && path.EndsWith(".png"))
        {
            string name = path[img.Length..^4];
            return data.catalogue.Any(i => i.resourceName != "0" && i.group + "_" + i.resourceName == name) ? new(200, "image/png", png) : NotFound;
        }
        if (get && path == "/images/answer.png") return new(200, "image/png", png);
        if (get && path.StartsWith("/audio/") && path.EndsWith(".wav") && audioIds.Contains(path[7..^4])) return new(200, "audio/wav", wav);
        if (post && path == "/pandora/talk-xml")
        {
            string x = $"<result status=\"0\" botid=\"{SecurityElement.Escape(F(form, "botid") ?? "")}\" custid=\"{Guid.NewGuid():N}\"><input>{SecurityElement.Escape(F(form, "input") ?? "")}</input><that>Hello!</that></result>";
            return Text(200, x, "text/xml");
        }
        if (post && path.StartsWith(audio) && path.Length > audio.Length) return Recognize(form);
        if (post && path.StartsWith("/api/users/")) return RobotRoute(path[11..], form);
        if (post && path.StartsWith(face) && path.Length > face.Length)
        {
            var photos = form.Where(p => p.FileName != null).ToList();
            if (photos.Count == 0) return Text(400, "no photos received");
            return Text(200, $"Face recognition is not available in the stand-in. Received {photos.Count} photo(s): "
                + string.Join("; ", photos.Select(p => $"{p.Name} ({p.FileName}) {p.Data.Length} bytes")));
        }
        return NotFound;
    }

    Reply Auth(List<FormPart> form)
    {
        string db = F(form, "db") ?? "", login = F(form, "login"), password = F(form, "password");
        if (db.EndsWith(".dbo.")) db = db[..^5];
        var user = data.users.FirstOrDefault(u => u.reference_db == db && u.login.ToString() == login && u.password == password);
        if (user == null || !data.units.Any(u => u.reference_db == db)) return Json(401, new { status = 401, message = "User not found" });
        string token = Guid.NewGuid().ToString();
        tokens.Add(token);
        // The real server nests the rows as [[{...}]]; LoginAPI flattens that before parsing.
        var row = new { IDMatricula = user.login, user.Nome, user.idusertype };
        return Json(200, new { status = 200, token, response = new[] { new[] { row } } });
    }

    Reply Customize(string m, string sub, List<FormPart> form, string token)
    {
        if (token == null || !tokens.Contains(Uri.UnescapeDataString(token))) return Json(200, new { status = "expired" });
        if (m == "GET" && sub == "getItensCustomize") return Json(200, new { status = 200, response = data.catalogue });
        if (m == "GET" && sub.StartsWith("getInfo/"))
        {
            var ids = sub[8..].Split('/');
            if (ids.Length != 2) return NotFound;
            var rows = profiles.TryGetValue(ids[0] + "/" + ids[1], out var pr)
                ? new object[] { new { pr.coins, pr.actualItens, pr.boughtItens } } : Array.Empty<object>();
            return Json(200, new { status = 200, error = "", response = rows });
        }
        if (m != "POST") return NotFound;
        string user = F(form, "idUser"), unit = F(form, "idUnit");
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(unit)) return Json(400, new { status = 400, error = "idUser and idUnit are required" });
        string key = user + "/" + unit;
        profiles.TryGetValue(key, out var p);
        if (sub == "insertNew")
        {
            if (p != null) return Json(200, new { status = 409, error = "profile already exists" });
            profiles[key] = new Profile
            {
                idUser = user, idUnit = unit, coins = 0,
                actualItens = "Eyes_Blue;Cheek_Basica;Face_0;Glasses_0;",
                boughtItens = "Eyes_Blue;Eyes_Green;Eyes_Red;Eyes_Yellow;Eyes_White;Cheek_Basica;Face_0;Glasses_0;",
            };
            return Json(200, new { status = 200, error = "" });
        }
        if (sub is not ("updateItens" or "updateActualItens" or "updateCoins")) return NotFound;
        if (p == null) return Json(200, new { status = 404, error = "profile not found" });
        switch (sub)
        {
            case "updateItens":
                string items = F(form, "itemToAdd");
                if (!Int(form, "coinsToRemove", out int cost) || cost < 0 || items == null) return Json(400, new { status = 400, error = "coinsToRemove and itemToAdd are required" });
                if (cost > p.coins) return Json(200, new { status = 402, error = "not enough coins" });
                p.coins -= cost;
                p.boughtItens = items;
                break;
            case "updateActualItens":
                string actual = F(form, "newActuals");
                if (actual == null) return Json(400, new { status = 400, error = "newActuals is required" });
                p.actualItens = actual;
                break;
            default:
                if (!Int(form, "coinsToAdd", out int add)) return Json(400, new { status = 400, error = "coinsToAdd is required" });
                p.coins += add;
                break;
        }
        return Json(200, new { status = 200, error = "", coins = p.coins });
    }

    Reply Recognize(List<FormPart> form)
    {
        var file = form.LastOrDefault(p => p.Name == "Arquivo");
        if (file == null) return Json(400, new { status = 400, error = "Arquivo is required" });
        double? secs = Media.WavSeconds(file.Data);
        if (secs == null) return Json(400, new { status = 400, error = "Arquivo is not a WAV file" });
        Int(form, "Modo", out int modo);
        string spoke = "You spoke for " + secs.Value.ToString("0.0", CultureInfo.InvariantCulture) + " seconds.";
        string answer = data.answers[(int)secs.Value % data.answers.Length].Replace("{base}", Url);
        string id = Guid.NewGuid().ToString("N");
        audioIds.Add(id);
        return Json(200, new
        {
            status = 200, url_audio = $"{Url}/audio/{id}.wav", TextoAudio = spoke + " " + answer, Vezes = 1, ExemploResposta = "",
            Modo = modo, Final = false, Coerencia = 1.0, Validou = true, IxnenoEntendeu = spoke, Ordem = 0, IxnenoTalking = 0, ProximoIxnenoTalking = 0,
        });
    }

    Reply RobotRoute(string sub, List<FormPart> form)
    {
        string id = F(form, "robot_id");
        if (sub is not ("loginzoerobot" or "updatezoerobotmicro" or "getloginzoerobot")) return NotFound;
        if (string.IsNullOrEmpty(id)) return Json(400, new { status = 400, error = "robot_id is required" });
        robots.TryGetValue(id, out var r);
        if (sub == "getloginzoerobot") return Json(200, r == null ? Array.Empty<Robot>() : new[] { r });
        if (!Int(form, "micro", out int micro)) return Json(400, new { status = 400, error = "micro must be a number" });
        if (sub == "updatezoerobotmicro")
        {
            if (r == null) return Json(404, new { status = 404, error = "robot not found" });
            r.micro = micro;
            return Json(200, new { status = 200 });
        }
        if (!Int(form, "idusers", out int users) || !Int(form, "idunits", out int units) || !Int(form, "idusertype", out int type))
            return Json(400, new { status = 400, error = "idusers, idunits and idusertype must be numbers" });
        robots[id] = new Robot { robot_id = id, idusers = users, idunits = units, idusertype = type, password = F(form, "password") ?? "", db = F(form, "db") ?? "", micro = micro };
        return Json(200, new { status = 200 });
    }
}
