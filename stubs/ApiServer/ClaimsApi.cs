// Stand-in for the claims REST API server (it can't be reached from here): an ASP.NET Core
// minimal API, seeded from seed.json, that signs employees in, computes their balances from their
// wallets, carry-overs and claims, stores submitted claims with their receipts, and changes passwords.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public class ClaimDetail
{
    public int ClaimId { get; set; }
    public decimal Amount { get; set; }
    public int DaysAgo { get; set; }
    public DateTime Date { get; set; }
    public string ExpenseType { get; set; }
    public string PatientName { get; set; }
    public string FileName { get; set; }
    public byte[] Content { get; set; }
}

public class ClaimQueue
{
    public int Id { get; set; }
    public string UserName { get; set; }
    public string PlanType { get; set; }
    public string Status { get; set; }
    public List<ClaimDetail> Details { get; set; } = new List<ClaimDetail>();
}

public class Account
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Components { get; set; }
    public JsonObject Employee { get; set; }
}

public class Period
{
    public string PeriodName { get; set; }
    public DateTime PeriodStartDate { get; set; }
    public DateTime PeriodEndDate { get; set; }
    public string PeriodStatus { get; set; }
}

public class ExpenseType
{
    public string Value { get; set; }
    public string Text { get; set; }
}

/// <summary>What the server holds: seeded from the data file, changed by the calls.</summary>
public class ClaimsData
{
    public Dictionary<string, List<string>> SupportedVersions { get; set; }
    public List<Period> Periods { get; set; }
    public Dictionary<string, List<ExpenseType>> Expenses { get; set; }
    public List<Account> Employees { get; set; }
    public List<ClaimQueue> Claims { get; set; }

    public static ClaimsData Load(string path)
    {
        var data = JsonSerializer.Deserialize<ClaimsData>(File.ReadAllText(path));
        foreach (var detail in data.Claims.SelectMany(c => c.Details))
            detail.Date = DateTime.Today.AddDays(-detail.DaysAgo);
        return data;
    }
}

public static class ClaimsApi
{
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = null };

    public static WebApplication Build(string[] args, ClaimsData data = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        data ??= ClaimsData.Load(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var tokens = new ConcurrentDictionary<string, (Account Account, DateTime Expires)>();

        // Every call but Token needs a bearer token that this server issued and that has not expired.
        app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/Token")) { await next(); return; }
            var header = context.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ") || !tokens.TryGetValue(header.Substring(7), out var token) || token.Expires <= DateTime.UtcNow)
            {
                context.Response.StatusCode = 401;
                return;
            }
            context.Items["account"] = token.Account;
            await next();
        });

        Account Me(HttpContext context) => (Account)context.Items["account"];
        IEnumerable<ClaimQueue> MyClaims(HttpContext context) => data.Claims.Where(c => c.UserName == Me(context).UserName);
        IResult Ok(object value) => Results.Json(value, Json);

        app.MapPost("/Token", async (HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var account = data.Employees.FirstOrDefault(a => a.UserName == form["username"] && a.Password == form["password"]);
            if (form["grant_type"] != "password" || account == null)
                return Results.Json(new Dictionary<string, string> { ["error"] = "invalid_grant", ["error_description"] = "Invalid authorization: the user name or password is incorrect." }, Json, statusCode: 400);
            var accessToken = Guid.NewGuid().ToString("N");
            var issued = DateTime.UtcNow;
            var expires = issued.AddDays(1);
            tokens[accessToken] = (account, expires);
            return Ok(new Dictionary<string, object>
            {
                ["access_token"] = accessToken,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)(expires - issued).TotalSeconds,
                ["userName"] = account.UserName,
                [".issued"] = issued.ToString("R"),
                [".expires"] = expires.ToString("R"),
                ["components"] = account.Components,
            });
        });

        app.MapGet("/api/employees", (HttpContext context) => Ok(Balances(Me(context), MyClaims(context), (JsonObject)Me(context).Employee.DeepClone())));

        app.MapGet("/api/employees/EligibleExpenses", (HttpContext context) =>
            Ok(Me(context).Components.Split(',').Where(data.Expenses.ContainsKey).Select(c => new { Key = c, Value = data.Expenses[c] })));

        app.MapGet("/api/Periods/CurrentPeriod", () =>
        {
            var period = data.Periods.FirstOrDefault(p => p.PeriodStartDate <= DateTime.Now && DateTime.Now <= p.PeriodEndDate.AddDays(1));
            return period == null ? Results.NotFound() : Ok(period);
        });

        app.MapGet("/api/MobileApps/appversion/allsupportedversions/{platform}", (string platform) =>
            Ok(data.SupportedVersions.TryGetValue(platform, out var versions) ? versions : new List<string>()));

        // RestSharp sends the claim as multipart: its JSON in the part named application/json and
        // one part per receipt, named by the file name that its claim detail carries.
        app.MapPut("/api/EmployeeClaimsQueues", async (HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var queue = JsonNode.Parse(form["application/json"].ToString());
            var claim = new ClaimQueue { UserName = Me(context).UserName, PlanType = (string)queue["PlanType"], Status = "ISS" };
            lock (data)
            {
                claim.Id = data.Claims.Select(c => c.Id).DefaultIfEmpty().Max() + 1;
                var claimId = data.Claims.SelectMany(c => c.Details).Select(d => d.ClaimId).DefaultIfEmpty().Max();
                foreach (var item in queue["ClaimDetails"].AsArray())
                {
                    var fileName = (string)item["FileName"];
                    var file = form.Files.GetFile(fileName);
                    if (file == null) return Results.BadRequest(new { Message = "The document is required" });
                    var content = new MemoryStream();
                    file.CopyTo(content);
                    claim.Details.Add(new ClaimDetail
                    {
                        ClaimId = ++claimId,
                        Amount = (decimal)item["Amount"],
                        Date = (DateTime)item["Date"],
                        ExpenseType = (string)item["ExpenseType"],
                        PatientName = (string)item["PatientName"],
                        FileName = fileName,
                        Content = content.ToArray(),
                    });
                }
                // A claim over what its plan has left is refused.
                var available = Balances(Me(context), MyClaims(context), new JsonObject())[claim.PlanType == "PHSP" ? "CurrentYearTotalHsaAvailableAmount" : "CurrentYearTotalWellnessAvailableAmount"];
                if (claim.Details.Sum(d => d.Amount) > (decimal)available)
                    return Results.BadRequest(new { Message = "Claimed amount is more than the available amount" });
                data.Claims.Add(claim);
            }
            var employee = Balances(Me(context), MyClaims(context), new JsonObject());
            var limit = new JsonObject { ["CurrentYear"] = DateTime.Today.Year };
            foreach (var field in employee)
                limit[field.Key.Replace("CarryOverAmount", "CarryOver")] = field.Value?.DeepClone();
            return Ok(limit);
        });

        app.MapGet("/api/EmployeeClaimsQueues/{planType}/Employee/count", (HttpContext context, string planType) =>
            Ok(MyClaims(context).Where(c => c.PlanType == planType).Sum(c => c.Details.Count)));

        app.MapGet("/api/EmployeeClaimsQueues/{planType}/Employee/{skip:int}/{take:int}", (HttpContext context, string planType, int skip, int take, DateTime from, DateTime to) =>
            Ok(new
            {
                PlanType = planType,
                ClaimDetails = MyClaims(context).Where(c => c.PlanType == planType)
                    .SelectMany(c => c.Details.Select(d => new { d.Amount, d.Date, d.ExpenseType, d.PatientName, d.FileName, d.ClaimId, EmployeeClaimQueueId = c.Id, c.Status }))
                    .Where(d => from <= d.Date && d.Date < to.AddDays(1))
                    .OrderByDescending(d => d.Date).Skip(skip).Take(take),
            }));

        app.MapGet("/api/EmployeeClaimsQueues/{id:int}/QueueDocuments", (HttpContext context, int id) =>
            Ok(MyClaims(context).Where(c => c.Id == id).SelectMany(c => c.Details).Select(d => new { Id = d.ClaimId, FileType = Path.GetExtension(d.FileName) })));

        app.MapGet("/api/EmployeeClaimsQueues/QueueDocument/{id:int}", (HttpContext context, int id) =>
        {
            var detail = MyClaims(context).SelectMany(c => c.Details).FirstOrDefault(d => d.ClaimId == id);
            return detail == null ? Results.NotFound() : Ok(new { Id = detail.ClaimId, FileType = Path.GetExtension(detail.FileName), detail.Content });
        });

        app.MapPost("/api/Account/ChangePassword", async (HttpContext context) =>
        {
            var change = await JsonNode.ParseAsync(context.Request.Body);
            var account = Me(context);
            if ((string)change["CurrentPassword"] != account.Password)
                return Results.BadRequest(new { Message = "Incorrect password." });
            if (string.IsNullOrEmpty((string)change["NewPassword"]) || (string)change["NewPassword"] != (string)change["ConfirmPassword"])
                return Results.BadRequest(new { Message = "The new password and confirmation password do not match." });
            account.Password = (string)change["NewPassword"];
            return Results.Ok();
        });

        return app;
    }

    /// <summary>
    /// Per plan this year: claims = completed claims, pending = issued claims,
    /// available = wallet + carry-over - claims - pending.
    /// </summary>
    static JsonObject Balances(Account account, IEnumerable<ClaimQueue> claims, JsonObject employee)
    {
        var employeeData = account.Employee;
        decimal Sum(string plan, string status) => claims.Where(c => c.PlanType == plan && c.Status == status)
            .SelectMany(c => c.Details).Where(d => d.Date.Year == DateTime.Today.Year).Sum(d => d.Amount);
        decimal Value(string name) => (decimal?)employeeData[name] ?? 0m;
        decimal total = 0, totalClaims = 0, totalPending = 0, totalCarryOver = 0;
        foreach (var (plan, name) in new[] { ("PHSP", "Hsa"), ("CCW", "Wellness") })
        {
            decimal claimed = Sum(plan, "CMP"), pending = Sum(plan, "ISS"), carryOver = Value($"CurrentYear{name}CarryOverAmount");
            decimal available = Value($"{name}WalletAmount") + carryOver - claimed - pending;
            employee[$"{name}WalletAmount"] = Value($"{name}WalletAmount");
            employee[$"CurrentYear{name}CarryOverAmount"] = carryOver;
            employee[$"CurrentYearTotal{name}ClaimsAmount"] = claimed;
            employee[$"CurrentYear{name}PendingAmount"] = pending;
            employee[$"CurrentYearTotal{name}AvailableAmount"] = available;
            total += available; totalClaims += claimed; totalPending += pending; totalCarryOver += carryOver;
        }
        employee["CurrentYearTotalClaimsAmount"] = totalClaims;
        employee["CurrentYearPendingAmount"] = totalPending;
        employee["CurrentYearTotalAvailableAmount"] = total;
        employee["CurrentYearCarryOverAmount"] = totalCarryOver;
        return employee;
    }

    public static void Main(string[] args) => Build(args).Run();
}
