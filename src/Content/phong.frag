// Efekt phong: cieniowanie pikseli
uniform vec4 Kolor;
uniform vec4 Ca; // Światło otoczenia
uniform vec4 Cd; // Światło rozproszone
uniform bvec4 MapujKolorWerteksu; // Kolor z tekstury zamiast Kolor
uniform bvec4 OswietleniePerPixel;
uniform sampler2D Tekstura; // Mapa kolorów
uniform sampler2D Tekstura2; // Mapa rozbłysku
varying vec3 normalnaSwiata;
varying vec2 oswietlenieWerteksu;
varying vec2 wspolrzedneTekstury;
const vec3 L = vec3(-0.57735, 0.57735, 0.57735);
const vec3 V = vec3(0.0, 0.0, 1.0);
vec2 Oswietl(vec3 n)
{
    n = normalize(n);
    return vec2(max(dot(n, L), 0.0), pow(max(dot(reflect(-L, n), V), 0.0), 20.0));
}
void main()
{
    vec2 oswietlenie = OswietleniePerPixel.x ? Oswietl(normalnaSwiata) : oswietlenieWerteksu;
    vec4 kolor = MapujKolorWerteksu.x ? texture2D(Tekstura, wspolrzedneTekstury) : Kolor;
    // Kolor = kolor powierzchni * (Ca + Cd * N·L) + biały rozbłysk * mapa rozbłysku
    gl_FragColor = vec4(kolor.rgb * (Ca.rgb + Cd.rgb * oswietlenie.x)
        + oswietlenie.y * texture2D(Tekstura2, wspolrzedneTekstury).rgb, kolor.a);
}
