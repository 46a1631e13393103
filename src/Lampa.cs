/*
 * Assembles a lamp from five Kwadryka parts and draws them with one BasicEffect. It places each
 * part by setting efekt.World from the caller's matrix, then restores that matrix at the end.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace MojaPierwszaGraXNA
{
    class Lampa
    {
        GraphicsDevice gd;
        Kwadryka zbiornik;
        Kwadryka abazurBok;
        Kwadryka abazurGora;
        Kwadryka podstawkaZarowki;
        Kwadryka zarowka;
        public Lampa(GraphicsDevice gd)
        {
            this.gd = gd;
            zbiornik = Kwadryka.StworzSfere(gd, 0.4f, 100, 100, Color.Green);
            podstawkaZarowki = Kwadryka.StworzWalec(gd, 0.05f, 0.1f, 100, Color.LimeGreen);
            zarowka = Kwadryka.StworzSfere(gd, 0.1f, 100, 100, Color.Yellow);
            Color kolorAbazuru = Color.Lime;
            kolorAbazuru.A = 230;
            abazurBok = Kwadryka.StworzScietyStozek(gd, 0.45f, 0.25f, 0.55f, 100, kolorAbazuru);
            abazurGora = Kwadryka.StworzDysk(gd, 0.25f, 0.15f, 100, kolorAbazuru);
        }

        public void Rysuj(BasicEffect efekt)
        {
            Matrix oryginalnaMacierz = efekt.World;
            // The tank sphere is centred 0.25 below the lamp's origin.
            efekt.World *= Matrix.CreateTranslation(0, -0.25f, 0);
            zbiornik.Rysuj(efekt);
            // After the caller's matrix, a -π/2 turn about X points the part's Z axis along +Y.
            // The base then sits 0.15 up and the bulb another 0.15 above it.
            efekt.World = oryginalnaMacierz *
                Matrix.CreateRotationX(-MathHelper.PiOver2) *
                Matrix.CreateTranslation(0, 0.15f, 0);
            podstawkaZarowki.Rysuj(efekt);
            efekt.World *= Matrix.CreateTranslation(0, 0.15f, 0);
            zarowka.Rysuj(efekt);
            // The shade parts, colour alpha 230, are drawn after the opaque parts so those already
            // exist in the frame to blend with.
            gd.BlendState = BlendState.NonPremultiplied; // Włączenie mieszania koloru obiektu i tła ekranu
            efekt.World = oryginalnaMacierz * Matrix.CreateRotationX(-MathHelper.PiOver2);
            abazurBok.Rysuj(efekt);
            // 0.55 equals the shade height, so the ring from radius 0.15 to 0.25 sits on the
            // shade's upper edge of radius 0.25.
            efekt.World *= Matrix.CreateTranslation(0, 0.55f, 0);
            abazurGora.Rysuj(efekt);
            efekt.World = oryginalnaMacierz;
        }
    }
}
