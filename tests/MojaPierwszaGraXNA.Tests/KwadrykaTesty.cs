/*
 * Checks the Kwadryka builders and Lampa inside a one-frame game run, so a real GraphicsDevice
 * exists. NaUrzadzeniu hands each test the device, a BasicEffect with an orthographic projection,
 * and a function that draws into a 64 x 64 target. That function returns a predicate telling
 * whether a point in -1..1 was covered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MojaPierwszaGraXNA.Tests
{
    public class KwadrykaTesty
    {
        // Rysuje do tekstury 64 x 64, na którą rzut równoległy kładzie kwadrat -1..1 płaszczyzny XY
        static void NaUrzadzeniu(Action<GraphicsDevice, BasicEffect, Func<Action, Func<float, float, bool>>> test)
        {
            Uruchomienie.Uruchom(1, rysuj: (gra, k) =>
            {
                GraphicsDevice gd = gra.GraphicsDevice;
                using RenderTarget2D cel = new RenderTarget2D(gd, 64, 64);
                using BasicEffect efekt = new BasicEffect(gd) { Projection = Matrix.CreateOrthographicOffCenter(-1, 1, -1, 1, -1, 1) };
                test(gd, efekt, rysowanie =>
                {
                    gd.SetRenderTarget(cel);
                    gd.Clear(Color.Transparent);
                    rysowanie();
                    gd.SetRenderTarget(null);
                    Color[] piksele = new Color[64 * 64];
                    cel.GetData(piksele);
                    // Maps x to column (x + 1) * 32 and flips y to row (1 - y) * 32, so (0.5, 0)
                    // reads column 48, row 32. Alpha above 0 counts as drawn, since the target was
                    // cleared transparent.
                    return (x, y) => piksele[(int)((1 - y) * 32) * 64 + (int)((x + 1) * 32)].A > 0;
                });
            });
        }

        [Fact]
        public void BudowniczowieDajaTypPasmaIWerteksy()
        {
            NaUrzadzeniu((gd, efekt, narysuj) =>
            {
                Kwadryka dysk = Kwadryka.StworzDysk(gd, 0.25f, 0.75f, 40, Color.White), sfera = Kwadryka.StworzSfere(gd, 0.5f, 20, 15, Color.White);
                foreach (var (kwadryka, typ, pasma, sekcje) in new[]
                {
                    (Kwadryka.StworzScietyStozek(gd, 0.5f, 0.25f, 1, 10, Color.White), TypKwadryki.ScietyStozek, 1, 10),
                    (Kwadryka.StworzWalec(gd, 0.5f, 1, 11, Color.White), TypKwadryki.Walec, 1, 11),
                    (Kwadryka.StworzStozek(gd, 0.5f, 1, 12, Color.White), TypKwadryki.Stozek, 1, 12),
                    (dysk, TypKwadryki.Dysk, 1, 40),
                    (Kwadryka.StworzKolo(gd, 0.5f, 14, Color.White), TypKwadryki.Kolo, 1, 14),
                    (sfera, TypKwadryki.Sfera, 15, 20),
                })
                {
                    Assert.Equal(typ, kwadryka.TypKwadryki);
                    Assert.Equal(pasma, kwadryka.IloscPasm);
                    // Each band holds two vertices per section, so the sphere has 15 * 2 * 20 =
                    // 600.
                    Assert.Equal(pasma * 2 * sekcje, kwadryka.BuforWerteksow.VertexCount);
                }
                var pokrytyDysk = narysuj(() => dysk.Rysuj(efekt));
                // With inner radius 0.25 and outer 0.75, 0.5 falls on the ring and 0.9 outside it.
                Assert.True(pokrytyDysk(0.5f, 0) && pokrytyDysk(0, -0.5f) && !pokrytyDysk(0.9f, 0));
                for (float x = -0.2f; x <= 0.2f; x += 0.03f)
                    for (float y = -0.2f; y <= 0.2f; y += 0.03f)
                        Assert.False(x * x + y * y < 0.04f && pokrytyDysk(x, y)); // Otwór dysku
                var pokrytaSfera = narysuj(() => sfera.Rysuj(efekt));
                // The sphere of radius 0.5 covers 0.4 but not 0.6.
                Assert.True(pokrytaSfera(0, 0) && pokrytaSfera(0.4f, 0) && !pokrytaSfera(0.6f, 0));
                // Obrócona jak w Game1 sfera zwraca ku obserwatorowi południk, na którym kończą się pasma. Alfa zaczyna od nieco
                // ponad dwóch rysowań, a każde ją zmniejsza: bez trójkątów między pasmami ani spoza bufora żaden piksel nie
                // schodzi do zera, bo rysuje się najwyżej dwa razy, przodem i tyłem
                Kwadryka gruba = Kwadryka.StworzSfere(gd, 0.9f, 5, 4, Color.White);
                efekt.World = Matrix.CreateRotationX(-MathHelper.PiOver2);
                efekt.Alpha = 0.25f;
                gd.BlendState = new BlendState { AlphaBlendFunction = BlendFunction.ReverseSubtract, AlphaSourceBlend = Blend.One, AlphaDestinationBlend = Blend.One };
                // Each draw subtracts 0.25 * 255 ≈ 64 from the cleared alpha of 129. Two draws
                // leave about 1, while a third would clamp to 0.
                var najwyzejDwa = narysuj(() => { gd.Clear(new Color(0, 0, 0, 129)); gruba.Rysuj(efekt); });
                for (int i = 0; i < 64 * 64; ++i)
                    Assert.True(najwyzejDwa((i % 64 + 0.5f) / 32 - 1, 1 - (i / 64 + 0.5f) / 32));
            });
        }

        [Fact]
        public void LampaRysujeSiePrzezEfektWywolujacego()
        {
            NaUrzadzeniu((gd, efekt, narysuj) =>
            {
                Matrix swiat = Matrix.CreateScale(0.5f);
                efekt.World = swiat;
                var lampa = narysuj(() => new Lampa(gd).Rysuj(efekt));
                // At scale 0.5, the lower point must hit the tank, the upper one the shade, and
                // the corner must stay background.
                Assert.True(lampa(0, -0.125f) && lampa(0.15f, 0.1f) && !lampa(0.5f, 0.5f)); // Zbiornik, abażur, tło
                // Rysuj must leave the caller's World as it found it.
                Assert.Equal(swiat, efekt.World);
                // Afterwards the device must hold the shared NonPremultiplied instance itself.
                Assert.Same(BlendState.NonPremultiplied, gd.BlendState);
            });
        }
    }
}
