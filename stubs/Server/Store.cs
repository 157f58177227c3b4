// Part of the fund's server stand-in: its data (users, customers, accounts, loans, orders) and the MobileBank commands run on it, kept in a state file.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Server;

public class FundUser { public string User { get; set; } public string Password { get; set; } public string POS { get; set; } public string UserId { get; set; } }
public class FeeRule { public decimal Percent { get; set; } public long Min { get; set; } public long Max { get; set; } }
public class Customer { public int CustNo { get; set; } public string Name { get; set; } public string NationalId { get; set; } public string Mobile { get; set; } }
public class Account { public long No { get; set; } public int Kind { get; set; } public string AccName { get; set; } public int CustNo { get; set; } public long Balance { get; set; } public int Status { get; set; } }
public class Installment { public int Gst_Id { get; set; } public string Gst_Date { get; set; } public long Amount { get; set; } public string PaidDate { get; set; } public long PaidAmount { get; set; } }
public class Loan
{
    public long No { get; set; } public string AccName { get; set; } public int CustNo { get; set; } public int Status { get; set; }
    public List<Installment> Installments { get; set; } = new();
    public long Owed() => Installments.Sum(i => i.Amount - i.PaidAmount);
}
public class Order
{
    public long OrderId { get; set; } public long AccountNo { get; set; } public long Amount { get; set; } public long Fee { get; set; }
    public string Pos { get; set; } public string Holder { get; set; } public string Description { get; set; } public string Serial { get; set; }
    public string DocNo { get; set; } public string Time { get; set; } public string RRN { get; set; } public string Trace { get; set; } public string Pan { get; set; }
}
public class State
{
    public int TokenSeconds { get; set; } = 3600;
    public List<FundUser> Users { get; set; } = new();
    public FeeRule Fee { get; set; } = new();
    public List<Customer> Customers { get; set; } = new();
    public List<Account> Accounts { get; set; } = new();
    public List<Loan> Loans { get; set; } = new();
    public long NextOrderId { get; set; } = 1;
    public long NextDocNo { get; set; } = 1;
    public List<Order> Orders { get; set; } = new();
    public Dictionary<string, DateTime> Tokens { get; set; } = new();
}

public class Store
{
    public static readonly JsonSerializerOptions Json = new() { WriteIndented = true, PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly PersianCalendar Persian = new();
    readonly string file;
    readonly State s;

    public Store(string stateFile)
    {
        file = stateFile;
        if (!File.Exists(file))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "seed.json"), file);
        }
        s = JsonSerializer.Deserialize<State>(File.ReadAllText(file), Json);
    }

    void Save()
    {
        File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(s, Json));
        File.Move(file + ".tmp", file, true);
    }

    public object Login(string user, string password, string pos)
    {
        lock (this)
        {
            var u = s.Users.FirstOrDefault(x => x.User == user && x.Password == password && x.POS == pos);
            if (u == null) return new { message = "نام کاربری یا رمز عبور اشتباه است" };
            foreach (var old in s.Tokens.Where(t => t.Value < DateTime.UtcNow).Select(t => t.Key).ToList()) s.Tokens.Remove(old);
            var token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
            s.Tokens[token] = DateTime.UtcNow.AddSeconds(s.TokenSeconds);
            Save();
            return new { token, userId = u.UserId, expire = s.TokenSeconds.ToString() };
        }
    }

    public bool TokenValid(string authorization)
    {
        if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return false;
        lock (this) return s.Tokens.TryGetValue(authorization[7..].Trim(), out var until) && until > DateTime.UtcNow;
    }

    public List<object> Command(int command, long accountNo, string param1)
    {
        lock (this)
        {
            var p = (param1 ?? "").Split(';');
            var account = s.Accounts.FirstOrDefault(a => a.No == accountNo);
            var loan = s.Loans.FirstOrDefault(l => l.No == accountNo);
            switch (command)
            {
                case 86: return Lookup(account, loan);
                case 32: return Search(accountNo);
                case 12: return NextInstallment(loan);
                case 222: return loan == null ? new() : loan.Installments.Select(i => (object)new
                {
                    i.Gst_Id, i.Gst_Date, Gst_Amount = i.Amount.ToString(), Gst_DateP = i.PaidDate ?? "",
                    Gst_AmountP = i.PaidAmount > 0 ? i.PaidAmount.ToString() : "", Mande = (i.Amount - i.PaidAmount).ToString()
                }).ToList();
                case 632:
                    if (p.Length < 2 || !long.TryParse(p[1], out var amount)) return new();
                    return new() { new { KarmozBank = FeeFor(amount).ToString(), KarmozFinn = "0" } };
                case 200: return new() { RegisterOrder(accountNo, account, loan, p) };
                case 201: return new() { PostOrder(accountNo, account, loan, p) };
                default: return new();
            }
        }
    }

    List<object> Lookup(Account account, Loan loan)
    {
        if (account != null)
            return new() { new { account.Kind, AcBilIdcx = account.No, CustName = CustName(account.CustNo), account.CustNo, account.AccName, A_Mnd = account.Balance, A_Status = account.Status } };
        if (loan != null)
            return new() { new { Kind = 6, AcBilIdcx = loan.No, CustName = CustName(loan.CustNo), loan.CustNo, loan.AccName, A_Mnd = loan.Owed(), A_Status = loan.Status } };
        return new();
    }

    List<object> Search(long idOrMobile)
    {
        var c = s.Customers.FirstOrDefault(x => long.Parse(x.NationalId) == idOrMobile || long.Parse(x.Mobile) == idOrMobile);
        if (c == null) return new();
        var rows = s.Accounts.Where(a => a.CustNo == c.CustNo)
            .Select(a => (object)new { A_Kind = a.Kind, A_Accx = a.No, A_Mnd = a.Balance, a.AccName, CustName = c.Name, A_Status = a.Status }).ToList();
        rows.AddRange(s.Loans.Where(l => l.CustNo == c.CustNo)
            .Select(l => (object)new { A_Kind = 6, A_Accx = l.No, A_Mnd = l.Owed(), l.AccName, CustName = c.Name, A_Status = l.Status }));
        return rows;
    }

    List<object> NextInstallment(Loan loan)
    {
        var next = loan?.Installments.FirstOrDefault(i => i.PaidAmount < i.Amount);
        if (next == null) return new();
        var unpaid = loan.Installments.Where(i => i.PaidAmount < i.Amount).ToList();
        var overdue = unpaid.Where(i => DueDate(i.Gst_Date) < DateTime.Today).ToList();
        return new()
        {
            new
            {
                Gst_Vam = loan.No, next.Gst_Date, Amount = next.Amount - next.PaidAmount, AmountCount = unpaid.Count, next.Gst_Id,
                GstCount = loan.Installments.Count, Mande = loan.Owed(), Moavagh = overdue.Sum(i => i.Amount - i.PaidAmount), MoavaghCount = overdue.Count
            }
        };
    }

    // Param1: pos;amount;fee;holder;description;;serial
    object RegisterOrder(long accountNo, Account account, Loan loan, string[] p)
    {
        object Refuse(string reason) => new { OrderId = 0L, Column1 = reason };
        if (p.Length < 3 || !long.TryParse(p[1], out var amount) || amount <= 0) return Refuse("مبلغ نامعتبر است");
        if (account == null && loan == null) return Refuse("حساب یافت نشد");
        if ((account?.Status ?? loan.Status) != 1) return Refuse("حساب مسدود است");
        if (loan != null && loan.Owed() == 0) return Refuse("وام تسویه شده است");
        if (loan != null && amount > loan.Owed()) return Refuse($"مبلغ بیشتر از مانده وام ({loan.Owed().ToString("N0", CultureInfo.InvariantCulture)} ریال) است");
        long.TryParse(p[2], out var fee);
        var order = new Order
        {
            OrderId = s.NextOrderId++, AccountNo = accountNo, Amount = amount, Fee = fee, Pos = p[0],
            Holder = p.Length > 3 ? p[3] : "", Description = p.Length > 4 ? p[4] : "", Serial = p[^1]
        };
        s.Orders.Add(order);
        Save();
        return new { order.OrderId, Column1 = "" };
    }

    // Param1: pos;amount;orderId;RRN;trace;maskedPan;serial
    object PostOrder(long accountNo, Account account, Loan loan, string[] p)
    {
        var refused = new { Column1 = "", Column2 = "0" };
        if (p.Length < 3 || !long.TryParse(p[1], out var amount) || !long.TryParse(p[2], out var orderId)) return refused;
        var order = s.Orders.FirstOrDefault(o => o.OrderId == orderId);
        if (order == null || order.Amount != amount || order.AccountNo != accountNo) return refused;
        if (order.DocNo == null)
        {
            if (account != null) account.Balance += amount;
            else if (loan != null)
            {
                var today = PersianText(DateTime.Now);
                var left = amount;
                foreach (var i in loan.Installments.Where(i => i.PaidAmount < i.Amount))
                {
                    if (left == 0) break;
                    var pay = Math.Min(left, i.Amount - i.PaidAmount);
                    i.PaidAmount += pay;
                    i.PaidDate = today;
                    left -= pay;
                }
            }
            else return refused;
            order.DocNo = (s.NextDocNo++).ToString();
            order.Time = DateTime.Now.ToString("HHmmss");
            order.RRN = p.Length > 3 ? p[3] : ""; order.Trace = p.Length > 4 ? p[4] : ""; order.Pan = p.Length > 5 ? p[5] : "";
            Save();
        }
        return new { Column1 = order.DocNo, Column2 = order.Time };
    }

    long FeeFor(long amount) => Math.Clamp((long)(amount * s.Fee.Percent / 100), s.Fee.Min, s.Fee.Max);

    string CustName(int custNo) => s.Customers.FirstOrDefault(c => c.CustNo == custNo)?.Name ?? "";

    static string PersianText(DateTime d) => $"{Persian.GetYear(d)}/{Persian.GetMonth(d)}/{Persian.GetDayOfMonth(d)}";

    static DateTime DueDate(string persian)
    {
        var p = persian.Split('/').Select(int.Parse).ToArray();
        return Persian.ToDateTime(p[0], p[1], p[2], 0, 0, 0, 0);
    }
}
