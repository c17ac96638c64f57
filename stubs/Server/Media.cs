// Stand-in for the backend servers, which are not rebuilt.
// Form parsing (urlencoded and multipart) and tiny placeholder PNG / WAV builders.
using System.IO.Compression;
using System.Net;
using System.Text;

namespace Backend;

public class FormPart
{
    public string Name, FileName;
    public byte[] Data;
    public string Text => Encoding.UTF8.GetString(Data);
}

public static class Media
{
    public static List<FormPart> ParseForm(string contentType, byte[] body)
    {
        var parts = new List<FormPart>();
        contentType ??= "";
        if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
        {
            foreach (var pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(eq < 0 ? pair : pair[..eq]), v = eq < 0 ? "" : WebUtility.UrlDecode(pair[(eq + 1)..]);
                parts.Add(new FormPart { Name = k, Data = Encoding.UTF8.GetBytes(v) });
            }
            return parts;
        }
        string boundary = Attr(contentType, "boundary=");
        if (string.IsNullOrEmpty(boundary)) return parts;
        // Latin1 maps every byte to one char, so binary content survives the string split.
        string text = Encoding.Latin1.GetString(body);
        foreach (var chunk in text.Split("--" + boundary))
        {
            int headEnd = chunk.IndexOf("\r\n\r\n");
            if (headEnd < 0) continue;
            string head = chunk[..headEnd];
            string content = chunk[(headEnd + 4)..];
            if (content.EndsWith("\r\n")) content = content[..^2];
            string name = Attr(head, "name=");
            if (name == null) continue;
            parts.Add(new FormPart { Name = name, FileName = Attr(head, "filename="), Data = Encoding.Latin1.GetBytes(content) });
        }
        return parts;
    }

    // Value after key (quoted or up to ';' / line end); key must start the header or follow a space/';'.
    static string Attr(string s, string key)
    {
        int i = -1;
        while ((i = s.IndexOf(key, i + 1, StringComparison.OrdinalIgnoreCase)) >= 0)
            if (i == 0 || s[i - 1] == ' ' || s[i - 1] == ';') break;
        if (i < 0) return null;
        i += key.Length;
        if (i < s.Length && s[i] == '"') { int e = s.IndexOf('"', i + 1); return e < 0 ? s[(i + 1)..] : s[(i + 1)..e]; }
        int end = s.IndexOfAny(new[] { ';', '\r', '\n' }, i);
        return (end < 0 ? s[i..] : s[i..end]).Trim();
    }

    // Seconds of audio in a RIFF/WAVE file: data bytes / (rate * channels * bytesPerSample); null if not a WAV.
    public static double? WavSeconds(byte[] w)
    {
        if (w.Length < 12 || Encoding.ASCII.GetString(w, 0, 4) != "RIFF" || Encoding.ASCII.GetString(w, 8, 4) != "WAVE") return null;
        int channels = 0, rate = 0, bits = 0;
        for (int pos = 12; pos + 8 <= w.Length;)
        {
            string id = Encoding.ASCII.GetString(w, pos, 4);
            int size = BitConverter.ToInt32(w, pos + 4);
            if (id == "fmt " && pos + 24 <= w.Length)
            {
                channels = BitConverter.ToInt16(w, pos + 10);
                rate = BitConverter.ToInt32(w, pos + 12);
                bits = BitConverter.ToInt16(w, pos + 22);
            }
            else if (id == "data")
            {
                int bytesPerFrame = channels * ((bits + 7) / 8);
                if (rate <= 0 || bytesPerFrame <= 0) return null;
                long dataBytes = Math.Min(Math.Max(size, 0), w.Length - pos - 8); // tolerate a truncated data chunk
                return dataBytes / (double)(rate * bytesPerFrame);
            }
            if (size < 0) return null;
            pos += 8 + size + (size & 1);
        }
        return null;
    }

    // 0.5 s of a 440 Hz tone, 16-bit mono 16 kHz.
    public static byte[] ToneWav()
    {
        const int rate = 16000, n = rate / 2;
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        bw.Write(Encoding.ASCII.GetBytes("RIFF")); bw.Write(36 + n * 2); bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        bw.Write(16); bw.Write((short)1); bw.Write((short)1); bw.Write(rate); bw.Write(rate * 2); bw.Write((short)2); bw.Write((short)16);
        bw.Write(Encoding.ASCII.GetBytes("data")); bw.Write(n * 2);
        for (int i = 0; i < n; i++) bw.Write((short)(Math.Sin(2 * Math.PI * 440 * i / rate) * 8000));
        bw.Flush();
        return ms.ToArray();
    }

    // 4x4 opaque white RGBA PNG.
    public static byte[] BlankPng()
    {
        const int size = 4;
        var raw = new MemoryStream();
        for (int y = 0; y < size; y++) { raw.WriteByte(0); for (int x = 0; x < size * 4; x++) raw.WriteByte(255); }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", new byte[] { 0, 0, 0, size, 0, 0, 0, size, 8, 6, 0, 0, 0 });
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        WriteBE(s, (uint)data.Length); s.Write(td); WriteBE(s, Crc32(td));
    }

    static void WriteBE(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

    static uint Crc32(byte[] data)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            c ^= b;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return ~c;
    }
}
