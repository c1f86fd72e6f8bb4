// Stand-in for the company's web API (DormeNex.Api): serves the catalogue, regions and members from data.json, in memory for its run.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DormeNex.Api;

/// <summary>Builds and runs the stand-in. Every app built loads data.json afresh; its state lives as long as it does.</summary>
public static class ApiHost
{
    public const string EmailTaken = " Bu e-posta adresi zaten kayıtlı.";
    public const string SerialTaken = " Bu seri numarası zaten kayıtlı.";
    public const string NoSuchUser = " Kullanıcı bulunamadı.";

    /// <summary>`dotnet run --project stubs/DormeNex.Api -- --urls http://127.0.0.1:5080`</summary>
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Builds the app on the given address (e.g. http://127.0.0.1:5080) and starts it; stop it with StopAsync / DisposeAsync.</summary>
    public static WebApplication Start(string url)
    {
        var app = Build(new[] { "--urls", url });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Configuration["Logging:LogLevel:Default"] = "Warning";
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
        });
        var app = builder.Build();
        Map(app, Data.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
        return app;
    }

    static void Map(WebApplication app, Data data)
    {
        // Login
        app.MapGet("/Api/Login/Login", (string? a, string? b) =>
        {
            if (string.IsNullOrWhiteSpace(a)) return Results.BadRequest();
            Member? m;
            lock (data) m = data.Members.Find(x => Same(x.Email, a) && x.Password == (b ?? ""));
            return m == null ? Results.Text("null", "application/json") : Results.Json(new { m.Id, m.Email, m.Adi });
        });
        app.MapGet("/Api/Login/CustomerClientSave", (string? a) =>
            AddMember(data, a, o => $"{Str(o, "Adi")} {Str(o, "Soyadi")}".Trim()));
        app.MapGet("/Api/Login/CustomerCorporateSave", (string? a) =>
            AddMember(data, a, o => Str(o, "Unvan")));

        // Tools
        app.MapGet("/Api/Tools/Categories", () =>
            Results.Json(new { data.Categories, data.MainCategories, data.SubCategories, data.FourCategories }));
        app.MapGet("/Api/Tools/Regions", () => Results.Json(data.Regions));

        // Product lists
        app.MapGet("/Api/Product/Special", (string? a) =>
        {
            if (!int.TryParse(a, out var n)) return Results.BadRequest();
            var ids = data.Special.GetValueOrDefault(n.ToString()) ?? new List<int>();
            return Results.Json(ids.Select(id => data.Products.Find(p => p.Id == id)).OfType<Product>()
                .Select(p => new { UrunId = p.Id, p.UrunAdi, p.Gorsel }));
        });
        MapLevel(app, data, "Category", p => p.KategoriId);
        MapLevel(app, data, "MainCategory", p => p.AnaKategoriId);
        MapLevel(app, data, "SubCategory", p => p.AltKategoriId);
        MapLevel(app, data, "FourCategory", p => p.KategoriDortId);

        // One product's page
        app.MapGet("/Api/Product/Product", (string? a) =>
        {
            if (!int.TryParse(a, out var id)) return Results.BadRequest();
            var p = data.Products.Find(x => x.Id == id);
            if (p == null) return Results.NotFound();
            return Results.Json(new
            {
                _product = new
                {
                    p.UrunKodu, p.Marka,
                    Kategori = data.Categories.Find(c => c.Id == p.KategoriId)?.KategoriAdi ?? "",
                    p.AnaKategoriId,
                    AnaKategori = data.MainCategories.Find(c => c.Id == p.AnaKategoriId)?.Adi ?? "",
                    p.AltKategoriId,
                    AltKategori = data.SubCategories.Find(c => c.Id == p.AltKategoriId)?.Adi ?? "",
                    p.KategoriDortId,
                    KategoriDort = data.FourCategories.Find(c => c.Id == p.KategoriDortId)?.Adi ?? "",
                    p.En, p.Boy, p.Yukseklik, p.Agirlik, p.DaraEn, p.DaraBoy, p.DaraYukseklik, p.DaraAgirlik,
                },
                similar = data.Products.Where(x => x.Id != p.Id && x.Deepest == p.Deepest).Select(Short),
                images = p.Images.Select(path => new { Path = path }),
                features = p.Features.Select(f => new { FeatureName = f }),
                extrafeatures = p.ExtraFeatures.Select(f => new { FeatureName = f }),
            });
        });

        // Warranties
        app.MapGet("/Api/Warranty/Save", (string? a) => AddWarranty(data, a, "User"));
        app.MapGet("/Api/Warranty/SaveClient", (string? a) => AddWarranty(data, a, "Client"));
        app.MapGet("/Api/Warranty/SaveCorporate", (string? a) => AddWarranty(data, a, "Corporate"));
    }

    static void MapLevel(WebApplication app, Data data, string route, Func<Product, int> level) =>
        app.MapGet("/Api/Product/" + route, (string? a) =>
            int.TryParse(a, out var id)
                ? Results.Json(new { Products = data.Products.Where(p => id != 0 && level(p) == id).Select(Short) })
                : Results.BadRequest());

    static object Short(Product p) => new { p.Id, p.UrunAdi, p.Gorsel };

    static IResult AddMember(Data data, string? a, Func<JsonObject, string> name)
    {
        var o = Parse(a);
        if (o == null || Str(o, "Email") == "" || Str(o, "Password") == "") return Results.BadRequest();
        lock (data)
        {
            if (data.Members.Any(m => Same(m.Email, Str(o, "Email")))) return Answer(false, EmailTaken);
            data.Members.Add(new Member
            {
                Id = data.Members.Select(m => m.Id).DefaultIfEmpty().Max() + 1,
                Email = Str(o, "Email"), Password = o["Password"]!.ToString(), Adi = name(o),
            });
        }
        return Answer(true, "");
    }

    static IResult AddWarranty(Data data, string? a, string kind)
    {
        var o = Parse(a);
        if (o == null || Str(o, "SeriNo") == "") return Results.BadRequest();
        lock (data)
        {
            if (kind == "User" && !(int.TryParse(Str(o, "UserId"), out var uid) && data.Members.Any(m => m.Id == uid)))
                return Answer(false, NoSuchUser);
            if (data.Warranties.Any(w => Same(Str(w, "SeriNo"), Str(o, "SeriNo")))) return Answer(false, SerialTaken);
            o["Kind"] = kind;
            data.Warranties.Add(o);
        }
        return Answer(true, "");
    }

    static IResult Answer(bool result, string message) => Results.Json(new { Result = result, Message = message });

    static JsonObject? Parse(string? a)
    {
        if (string.IsNullOrWhiteSpace(a)) return null;
        try { return JsonNode.Parse(a) as JsonObject; }
        catch (JsonException) { return null; }
    }

    static string Str(JsonObject o, string key) => o[key]?.ToString().Trim() ?? "";

    static bool Same(string? x, string? y) => string.Equals(x?.Trim(), y?.Trim(), StringComparison.OrdinalIgnoreCase);
}

/// <summary>The contents of data.json.</summary>
sealed class Data
{
    public List<Category> Categories { get; set; } = new();
    public List<MainCategory> MainCategories { get; set; } = new();
    public List<SubCategory> SubCategories { get; set; } = new();
    public List<FourCategory> FourCategories { get; set; } = new();
    public List<Product> Products { get; set; } = new();
    public Dictionary<string, List<int>> Special { get; set; } = new();
    public Regions Regions { get; set; } = new(new(), new(), new());
    public List<Member> Members { get; set; } = new();
    public List<JsonObject> Warranties { get; set; } = new();

    public static Data Load(string path) =>
        JsonSerializer.Deserialize<Data>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
        ?? throw new InvalidDataException(path + " is empty.");
}

record Category(int Id, string KategoriAdi);
record MainCategory(int Id, int KategoriId, string Adi);
record SubCategory(int Id, int AnaKategoriId, string Adi);
record FourCategory(int Id, int AltKategoriId, string Adi);
record Country(int Id, string Adi);
record City(int Id, string Adi, int UlkeId);
record District(int Id, string Adi, int IL_Id);
record Regions(List<Country> Countries, List<City> Cities, List<District> Districts);

sealed class Member
{
    public int Id { get; set; }
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string Adi { get; set; } = "";
}

sealed class Product
{
    public int Id { get; set; }
    public string UrunAdi { get; set; } = "";
    public string UrunKodu { get; set; } = "";
    public string Marka { get; set; } = "";
    public int KategoriId { get; set; }
    public int AnaKategoriId { get; set; }
    public int AltKategoriId { get; set; }
    public int KategoriDortId { get; set; }
    public List<string> Images { get; set; } = new();
    public List<string> Features { get; set; } = new();
    public List<string> ExtraFeatures { get; set; } = new();
    public double En { get; set; }
    public double Boy { get; set; }
    public double Yukseklik { get; set; }
    public double Agirlik { get; set; }
    public double DaraEn { get; set; }
    public double DaraBoy { get; set; }
    public double DaraYukseklik { get; set; }
    public double DaraAgirlik { get; set; }

    /// <summary>The first image, relative to the site (the app puts the site's address before it).</summary>
    public string Gorsel => Images.FirstOrDefault() ?? "";

    /// <summary>The deepest category level the product sits in, and its id there.</summary>
    public (int Level, int Id) Deepest =>
        KategoriDortId != 0 ? (4, KategoriDortId) : AltKategoriId != 0 ? (3, AltKategoriId)
        : AnaKategoriId != 0 ? (2, AnaKategoriId) : (1, KategoriId);
}
