// Part of the fund's server stand-in: draws a payment receipt as a PNG for the terminal's printer, as WebApi/ImageResid does.
using System.Text;
using System.Text.RegularExpressions;
using SkiaSharp;

namespace Server;

public static class Receipt
{
    const int Width = 384, Margin = 12, LineHeight = 32, TitleHeight = 48;

    public static byte[] Png(ReceiptRequest r)
    {
        var typeface = SKFontManager.Default.MatchCharacter('ب') ?? SKTypeface.Default;
        using var font = new SKFont(typeface, 20);
        using var titleFont = new SKFont(typeface, 24) { Embolden = true };
        var rows = new (string Label, string Value)[]
        {
            ("شماره حساب", r.accountNo), ("نام", r.Name), ("مبلغ (ریال)", r.Amount), ("تاریخ", $"{r.Date} {r.Time}".Trim()),
            ("شماره سند", r.RozId), ("شماره پیگیری", r.TraceNo), ("شماره مرجع", r.RefNo)
        };
        // The label stands on the right; its value on the left, or on the next line when both do not fit.
        var lines = new List<(string Right, string Left)>();
        foreach (var (label, value) in rows)
        {
            string l = Visual(label), v = Visual(value ?? "");
            if (font.MeasureText(l) + font.MeasureText(v) + 16 <= Width - 2 * Margin) lines.Add((l, v));
            else { lines.Add((l, "")); lines.Add((v, "")); }
        }

        using var surface = SKSurface.Create(new SKImageInfo(Width, 2 * Margin + TitleHeight + lines.Count * LineHeight));
        var canvas = surface.Canvas;
        canvas.Clear(SKColors.White);
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true, StrokeWidth = 2 };
        Draw(canvas, Visual(r.title ?? ""), Width / 2f, Margin + 28, SKTextAlign.Center, titleFont, paint);
        canvas.DrawLine(Margin, Margin + TitleHeight - 8, Width - Margin, Margin + TitleHeight - 8, paint);
        float y = Margin + TitleHeight + 22;
        foreach (var (right, left) in lines)
        {
            Draw(canvas, right, Width - Margin, y, SKTextAlign.Right, font, paint);
            Draw(canvas, left, Margin, y, SKTextAlign.Left, font, paint);
            y += LineHeight;
        }
        using var image = surface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        return data.ToArray();
    }

    // Text wider than the paper is drawn smaller so that it fits.
    static void Draw(SKCanvas canvas, string text, float x, float y, SKTextAlign align, SKFont font, SKPaint paint)
    {
        var size = font.Size;
        var width = font.MeasureText(text);
        if (width > Width - 2 * Margin) font.Size = size * (Width - 2 * Margin) / width;
        canvas.DrawText(text, x, y, align, font, paint);
        font.Size = size;
    }

    // Isolated form of each Arabic/Persian letter in the presentation-forms blocks; Dual letters
    // also have initial and medial forms and join to the letter after them.
    static readonly Dictionary<char, (int Iso, bool Dual)> Forms = new()
    {
        ['ا'] = (0xFE8D, false), ['آ'] = (0xFE81, false), ['أ'] = (0xFE83, false), ['ؤ'] = (0xFE85, false), ['ئ'] = (0xFE89, true),
        ['ب'] = (0xFE8F, true), ['ة'] = (0xFE93, false), ['ت'] = (0xFE95, true), ['ث'] = (0xFE99, true), ['ج'] = (0xFE9D, true),
        ['ح'] = (0xFEA1, true), ['خ'] = (0xFEA5, true), ['د'] = (0xFEA9, false), ['ذ'] = (0xFEAB, false), ['ر'] = (0xFEAD, false),
        ['ز'] = (0xFEAF, false), ['س'] = (0xFEB1, true), ['ش'] = (0xFEB5, true), ['ص'] = (0xFEB9, true), ['ض'] = (0xFEBD, true),
        ['ط'] = (0xFEC1, true), ['ظ'] = (0xFEC5, true), ['ع'] = (0xFEC9, true), ['غ'] = (0xFECD, true), ['ف'] = (0xFED1, true),
        ['ق'] = (0xFED5, true), ['ك'] = (0xFED9, true), ['ل'] = (0xFEDD, true), ['م'] = (0xFEE1, true), ['ن'] = (0xFEE5, true),
        ['ه'] = (0xFEE9, true), ['و'] = (0xFEED, false), ['ى'] = (0xFEEF, false), ['ي'] = (0xFEF1, true), ['پ'] = (0xFB56, true),
        ['چ'] = (0xFB7A, true), ['ژ'] = (0xFB8A, false), ['ک'] = (0xFB8E, true), ['گ'] = (0xFB92, true), ['ی'] = (0xFBFC, true)
    };

    /// <summary>Joins the letters of a right-to-left text and puts it in the order it is drawn, left to right.</summary>
    static string Visual(string s)
    {
        if (!s.Any(c => c >= '\u0600' && c <= '\u06FF')) return s;
        var shaped = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (!Forms.TryGetValue(s[i], out var f)) { shaped.Append(s[i]); continue; }
            bool before = i > 0 && Forms.TryGetValue(s[i - 1], out var p) && p.Dual;
            bool after = f.Dual && i + 1 < s.Length && Forms.ContainsKey(s[i + 1]);
            shaped.Append((char)(f.Iso + (before ? (after ? 3 : 1) : (after ? 2 : 0))));
        }
        // Runs of Latin letters and digits keep their order; everything else is reversed and mirrored.
        var runs = Regex.Matches(shaped.ToString(), @"[0-9A-Za-z][0-9A-Za-z/:.,\-]*|[^0-9A-Za-z]+").Select(m => m.Value).Reverse();
        return string.Concat(runs.Select(run => char.IsAsciiLetterOrDigit(run[0]) ? run
            : new string(run.Reverse().Select(c => c == '(' ? ')' : c == ')' ? '(' : c).ToArray())));
    }
}
