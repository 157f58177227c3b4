// Part of the fund's server stand-in: draws a payment receipt as a PNG for the terminal's printer, as WebApi/ImageResid does.
using SkiaSharp;
using SkiaSharp.HarfBuzz;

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
        foreach (var (l, value) in rows)
        {
            var v = value ?? "";
            if (font.MeasureText(l) + font.MeasureText(v) + 16 <= Width - 2 * Margin) lines.Add((l, v));
            else { lines.Add((l, "")); lines.Add((v, "")); }
        }

        using var surface = SKSurface.Create(new SKImageInfo(Width, 2 * Margin + TitleHeight + lines.Count * LineHeight));
        var canvas = surface.Canvas;
        canvas.Clear(SKColors.White);
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true, StrokeWidth = 2 };
        Draw(canvas, r.title ?? "", Width / 2f, Margin + 28, SKTextAlign.Center, titleFont, paint);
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
        canvas.DrawShapedText(text, x, y, align, font, paint);
        font.Size = size;
    }
}
