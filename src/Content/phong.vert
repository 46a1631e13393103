// Efekt phong: cieniowanie werteksów (GLSL, pakowany do phong.xnb przez stubs/mgfxc)
// Macierze przychodzą transponowane, więc p * mat4(M[0], M[1], M[2], M[3]) to XNA-owe Vector4.Transform(p, M).
uniform vec4 WorldViewProjection[4];
uniform vec4 World[4];
uniform vec4 posFixup;
attribute vec4 Position;
attribute vec3 Normal;
attribute vec2 TextureCoordinate;
varying vec3 normalnaSwiata;
varying vec2 oswietlenieWerteksu;
varying vec2 wspolrzedneTekstury;
// Stałe światła: kierunek do światła (z lewej, z góry i z przodu), kierunek do obserwatora i połyskliwość
const vec3 L = vec3(-0.57735, 0.57735, 0.57735);
const vec3 V = vec3(0.0, 0.0, 1.0);
// Składnik rozpraszający (x) i rozbłysku (y) modelu Phonga
vec2 Oswietl(vec3 n)
{
    n = normalize(n);
    return vec2(max(dot(n, L), 0.0), pow(max(dot(reflect(-L, n), V), 0.0), 20.0));
}
void main()
{
    gl_Position = Position * mat4(WorldViewProjection[0], WorldViewProjection[1], WorldViewProjection[2], WorldViewProjection[3]);
    normalnaSwiata = (vec4(Normal, 0.0) * mat4(World[0], World[1], World[2], World[3])).xyz;
    oswietlenieWerteksu = Oswietl(normalnaSwiata); // Oświetlenie Gourauda, gdy nie per piksel
    wspolrzedneTekstury = TextureCoordinate;
    // Poprawka MonoGame dla OpenGL (odwrócenie Y przy rysowaniu do tekstury, przesunięcie o pół piksela)
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
}
