/*
 * Runs Game1 for a few frames per test and checks the result from two sources: the back buffer,
 * read inside the draw callback after Game1 has drawn, and the World, IsFullScreen and key lists
 * that Uruchomienie records on each update. Every test starts a new game, and keys are fed per
 * update number.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MojaPierwszaGraXNA.Tests
{
    public class GraTesty
    {
        // Bufor ekranu 800 x 480: kula o promieniu 180 pikseli na środku, światło z lewej u góry
        static Color Piksel(Color[] piksele, int x, int y) => piksele[y * 800 + x];
        /// <summary>
        /// Sum of the three channels, from 0 for black to 765 for white.
        /// </summary>
        static int Jasnosc(Color c) => c.R + c.G + c.B;
        /// <summary>
        /// The shadow point mirrors the light point through the centre (400, 240): 400 - 120 = 280
        /// and 400 + 120 = 520, 240 - 120 = 120 and 240 + 120 = 360.
        /// </summary>
        const int XSwiatla = 280, YSwiatla = 120, XCienia = 520, YCienia = 360, XRozblysku = 340, YRozblysku = 180;
        // Kąt osi kuli (Z modelu) od pionu
        static double Pochylenie(Matrix swiat) => Math.Acos(Math.Clamp(Vector3.TransformNormal(Vector3.UnitZ, swiat).Y, -1f, 1f));

        [Fact]
        public void RysujeOswietlonaKuleNaCzarnymTle()
        {
            Color[] piksele = null;
            // Only the third and last drawn frame is captured.
            Uruchomienie.Uruchom(3, rysuj: (gra, k) => { if (k == 3) piksele = Uruchomienie.Piksele(gra.GraphicsDevice); });
            foreach (var (x, y) in new[] { (0, 0), (799, 0), (0, 479), (799, 479) })
                Assert.Equal(Color.Black, Piksel(piksele, x, y));
            Assert.True(Jasnosc(Piksel(piksele, 400, 240)) > 300);
            Assert.True(Jasnosc(Piksel(piksele, XSwiatla, YSwiatla)) > Jasnosc(Piksel(piksele, XCienia, YCienia)));
            // The highlight pixel must reach the brightest value of the whole buffer, though other
            // pixels may tie it.
            Assert.Equal(piksele.Max(Jasnosc), Jasnosc(Piksel(piksele, XRozblysku, YRozblysku)));
        }

        [Fact]
        public void KulaObracaSieWokolPionowejOsi()
        {
            var swiat = Uruchomienie.Uruchom(6).Swiat;
            for (int k = 1; k < swiat.Count; ++k)
            {
                // Undoing the previous frame's matrix leaves only the step applied between the two
                // updates.
                Matrix obrot = Matrix.Invert(swiat[k - 1]) * swiat[k];
                Assert.Equal(1f, obrot.M22, 4); // Oś Y stoi w miejscu...
                Assert.True(Math.Abs(obrot.M31) > 1e-3); // ...a reszta się obraca
                Assert.True(Pochylenie(swiat[k]) < 1e-3);
            }
        }

        [Fact]
        public void StrzalkiPochylajaKuleIPrzywracaja()
        {
            // Up is held in updates 10 to 19 and Down in 20 to 29; 40 frames leave idle updates
            // before and after.
            var uruchomienie = Uruchomienie.Uruchom(40, k => k >= 10 && k < 20 ? new[] { Keys.Up } : k >= 20 && k < 30 ? new[] { Keys.Down } : new Keys[0]);
            // Checks that the pushed key events reached the keyboard state at least five times
            // each.
            Assert.True(uruchomienie.Klawisze.Count(k => k.Contains(Keys.Up)) >= 5 && uruchomienie.Klawisze.Count(k => k.Contains(Keys.Down)) >= 5);
            for (int k = 1; k < uruchomienie.Swiat.Count; ++k)
            {
                // Obrót między klatkami: wokół X o -0,01 ze strzałką w górę, o 0,01 ze strzałką w dół, bez klawisza wcale
                Keys[] klawisze = uruchomienie.Klawisze[k];
                float pochylenie = klawisze.Contains(Keys.Up) ? -0.01f : klawisze.Contains(Keys.Down) ? 0.01f : 0;
                // For a small turn about X, M23 of the step is the sine of the angle, about the
                // angle itself; 0.002 absorbs rounding.
                Assert.Equal(pochylenie, (Matrix.Invert(uruchomienie.Swiat[k - 1]) * uruchomienie.Swiat[k]).M23, 0.002);
            }
        }

        [Fact]
        public void SpacjaPrzelaczaPelnyEkranRazNaWcisniecie()
        {
            var pelnyEkran = Uruchomienie.Uruchom(15, k => k >= 1 && k <= 6 ? new[] { Keys.Space } : new Keys[0]).PelnyEkran;
            Assert.False(pelnyEkran[0]);
            // Counts neighbouring records that differ; holding Space through six updates must
            // still flip the flag only once.
            Assert.Equal(1, pelnyEkran.Zip(pelnyEkran.Skip(1), (a, b) => a != b).Count(zmiana => zmiana));
            Assert.True(pelnyEkran.Last());
        }

        [Fact]
        public void EscKonczyGre()
        {
            // Escape held from update 2 must end the 30-frame run before ten updates are recorded.
            Assert.True(Uruchomienie.Uruchom(30, k => k >= 2 ? new[] { Keys.Escape } : new Keys[0]).Swiat.Count < 10);
        }

        [Fact]
        public void PrzelacznikiEfektuZmieniajaKolorIOswietlenie()
        {
            Color[] perPiksel = null, gouraud = null, zTekstury = null;
            Uruchomienie.Uruchom(3, rysuj: (gra, k) =>
            {
                // Content caches the asset, so this is the instance Game1 draws with, and values
                // set here carry into later frames.
                Effect efekt = gra.Content.Load<Effect>("phong");
                if (k == 1)
                    efekt.Parameters["Kolor"].SetValue(Color.Red.ToVector4());
                if (k == 2)
                {
                    // Ta sama kula w tej samej klatce, raz per piksel (narysowana przez Game1), raz per werteks
                    perPiksel = Uruchomienie.Piksele(gra.GraphicsDevice);
                    efekt.Parameters["OswietleniePerPixel"].SetValue(false);
                    gra.GraphicsDevice.Clear(Color.Black);
                    // Redraws the sphere itself on the cleared buffer, with per-vertex lighting
                    // and the red colour, before the next frame.
                    Kwadryka.StworzSfere(gra.GraphicsDevice, 0.75f, 100, 100, Color.White).Rysuj(efekt);
                    gouraud = Uruchomienie.Piksele(gra.GraphicsDevice);
                    efekt.Parameters["MapujKolorWerteksu"].SetValue(true);
                }
                if (k == 3)
                    zTekstury = Uruchomienie.Piksele(gra.GraphicsDevice);
            });
            Color srodek = Piksel(perPiksel, 400, 240), rozblysk = Piksel(perPiksel, XRozblysku, YRozblysku);
            Assert.True(srodek.R > 200 && srodek.G < 30 && srodek.B < 30);
            Assert.True(rozblysk.G > 200 && rozblysk.B > 200); // Biały rozbłysk z mapy rozbłysku
            // Oświetlenie werteksów też jaśniejsze od strony światła, ale inne niż per piksel
            Assert.True(Jasnosc(Piksel(gouraud, XSwiatla, YSwiatla)) > Jasnosc(Piksel(gouraud, XCienia, YCienia)) + 100);
            Assert.NotEqual(perPiksel, gouraud);
            // After MapujKolorWerteksu is set, the centre is nearly white (over 700 of 765)
            // despite the red Kolor.
            Assert.True(Jasnosc(Piksel(zTekstury, 400, 240)) > 700);
        }
    }
}
