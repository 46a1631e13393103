// Stand-in for MonoGame's effect compiler (mgfxc), which needs Windows' shader compiler and cannot run here.
// It packs an effect already written in GLSL, a vertex and a pixel shader, into an .xnb holding MonoGame's
// MGFX for DesktopGL, with one technique of one pass. The parameters come from the `uniform` lines:
// vec4 X[4] is a Matrix, vec4 a Vector4, bvec4 a bool, sampler2D a Texture2D; MonoGame sets posFixup itself.
// Każdy parametr poza teksturami ma własny bufor stałych o swojej nazwie, bo na OpenGL bufor trafia
// do uniformu o tej nazwie. Atrybuty werteksów nazywają się jak VertexElementUsage (indeks 0).
// Użycie: mgfxc efekt.vert efekt.frag efekt.xnb
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

string[] zrodla = { File.ReadAllText(args[0]), File.ReadAllText(args[1]) };
// Klasa, typ, wiersze i kolumny parametru (EffectParameterClass, EffectParameterType)
var rodzaje = new Dictionary<string, byte[]>
{
    ["vec4[4]"] = new byte[] { 2, 3, 4, 4 }, ["vec4"] = new byte[] { 1, 3, 1, 4 },
    ["bvec4"] = new byte[] { 0, 1, 1, 1 }, ["sampler2D"] = new byte[] { 3, 7, 0, 0 },
};
string[] uzycia = { "Position", "Color", "TextureCoordinate", "Normal" };
var deklaracje = zrodla.Select(z => Regex.Matches(z, @"^\s*(uniform|attribute)\s+(\w+)\s+(\w+)(\[4\])?\s*;", RegexOptions.Multiline)
    .Select(m => (m.Groups[1].Value, Rodzaj: m.Groups[2].Value + m.Groups[4].Value, Nazwa: m.Groups[3].Value)).ToList()).ToArray();
var uniformy = deklaracje.SelectMany(d => d).Where(d => d.Item1 == "uniform" && d.Nazwa != "posFixup").ToList();
var parametry = uniformy.Select(u => u.Nazwa).Distinct().ToList();
string RodzajParametru(string nazwa) => uniformy.First(u => u.Nazwa == nazwa).Rodzaj;
var tekstury = parametry.Where(p => RodzajParametru(p) == "sampler2D").ToList();
var bufory = parametry.Except(tekstury).ToList();

var tresc = new MemoryStream();
var w = new BinaryWriter(tresc);
w.Write(bufory.Count);
foreach (var b in bufory)
{
    w.Write(b); w.Write((short)(16 * rodzaje[RodzajParametru(b)][2]));
    w.Write(1); w.Write(parametry.IndexOf(b)); w.Write((ushort)0);
}
w.Write(2);
for (int s = 0; s < 2; ++s)
{
    var kod = Encoding.ASCII.GetBytes(zrodla[s]);
    w.Write(s == 0); w.Write(kod.Length); w.Write(kod);
    var nazwy = deklaracje[s].Where(d => d.Item1 == "uniform").Select(d => d.Nazwa).ToList();
    var samplery = nazwy.Intersect(tekstury).ToList();
    w.Write((byte)samplery.Count);
    foreach (var t in samplery)
    {
        w.Write((byte)0); w.Write((byte)tekstury.IndexOf(t)); w.Write((byte)tekstury.IndexOf(t)); w.Write(false);
        w.Write(t); w.Write((byte)parametry.IndexOf(t));
    }
    var buforyShadera = nazwy.Intersect(bufory).ToList();
    w.Write((byte)buforyShadera.Count);
    foreach (var b in buforyShadera) w.Write((byte)bufory.IndexOf(b));
    var atrybuty = deklaracje[s].Where(d => d.Item1 == "attribute").ToList();
    w.Write((byte)atrybuty.Count);
    foreach (var a in atrybuty)
    {
        w.Write(a.Nazwa); w.Write((byte)Array.IndexOf(uzycia, a.Nazwa)); w.Write((byte)0); w.Write((short)0);
    }
}
w.Write(parametry.Count);
foreach (var p in parametry)
{
    var r = rodzaje[RodzajParametru(p)];
    w.Write(r[0]); w.Write(r[1]); w.Write(p); w.Write(""); w.Write(0); w.Write(r[2]); w.Write(r[3]);
    w.Write(0); w.Write(0); // Bez elementów i pól struktury
    for (int i = 0; i < r[2] * r[3]; ++i) w.Write(0f);
}
// Jedna technika z jednym przejściem: shader werteksów 0, pikseli 1, bez stanów
w.Write(1); w.Write("Technika"); w.Write(0);
w.Write(1); w.Write("Przejscie"); w.Write(0); w.Write(0); w.Write(1); w.Write(false); w.Write(false); w.Write(false);

var mgfx = new MemoryStream();
var m = new BinaryWriter(mgfx);
m.Write("MGFX"u8); m.Write((byte)10); m.Write((byte)0); // Wersja 10, profil OpenGL
m.Write(BitConverter.ToInt32(SHA256.HashData(tresc.ToArray())));
m.Write(tresc.ToArray()); m.Write("MGFX"u8);

var xnb = new MemoryStream();
var x = new BinaryWriter(xnb);
x.Write("XNBd"u8); x.Write((byte)5); x.Write((byte)0); x.Write(0);
x.Write7BitEncodedInt(1); x.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework"); x.Write(0);
x.Write7BitEncodedInt(0); x.Write7BitEncodedInt(1); // Bez zasobów współdzielonych; obiekt czytnika 1
x.Write((int)mgfx.Length); x.Write(mgfx.ToArray());
x.Seek(6, SeekOrigin.Begin); x.Write((int)xnb.Length); // Rozmiar całego pliku
File.WriteAllBytes(args[2], xnb.ToArray());
