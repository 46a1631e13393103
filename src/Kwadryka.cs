/*
 * Builds meshes for a truncated cone and the shapes made from it (cylinder, cone, disk, circle)
 * and for a sphere, uploads their position, normal and texture data to a vertex buffer, and draws
 * them band by band. Every shape comes from BudujTabliceWerteksowScietegoStozka, which makes one
 * strip ring between two circles. The single-ring factories reach it through StworzKwadryke with
 * two radii and a height, while StworzSfere stacks one ring per latitude step and overwrites its
 * normals and texture coordinates. Rysuj relies on iloscWerteksowWPasmie and iloscPasm matching
 * the buffer layout.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace MojaPierwszaGraXNA
{
    /// <summary>
    /// Each factory sets this and TypKwadryki exposes it; Rysuj draws every type the same way.
    /// </summary>
    enum TypKwadryki { ScietyStozek, Walec, Stozek, Dysk, Kolo, Sfera };
    /// <summary>
    /// A surface of revolution about Z, stored as bands of triangle strips in one vertex buffer.
    /// Each band holds iloscWerteksowWPasmie vertices, one band after another.
    /// </summary>
    class Kwadryka
    {
        TypKwadryki typKwadryki;
        /// <summary>
        /// Stays null until ZbudujBuforWerteksow runs, which needs gd already set.
        /// </summary>
        VertexBuffer buforWerteksow = null;
        GraphicsDevice gd;
        int iloscWerteksowWPasmie;
        /// <summary>
        /// Stays 1 for the single-ring shapes; StworzSfere sets it to its latitude count.
        /// </summary>
        int iloscPasm = 1;
        // Definiowanie płata i wektorów normalnych
        static VertexPositionNormalTexture[] BudujTabliceWerteksowScietegoStozka(float promienDolny, float promienGorny, float polozeniePodstawy, float wysokosc, int iloscSekcji, Color kolor)
        {
            // Wierzchołki muszą być uporządkowane w konwencji:
            // * jeżeli wektor normalny jest skierowany do obserwatora, wierzchołki tworzące płat są uporządkowane w prawoskrętnie,
            // * jeżeli wektor normalny jest skierowany od obserwatora, wierzchołki tworzące płat są uporządkowane w lewoskrętnie.
            int iloscWierzcholkow = 2 * iloscSekcji; // Liczba wierzchołków
            VertexPositionNormalTexture[] wierzcholki = new VertexPositionNormalTexture[iloscWierzcholkow];
            // Dividing by iloscSekcji - 1 puts the last pair at 2π, on top of the first pair, so
            // the ring closes; that repeated pair gets texture u = 1 instead of 0, so the texture
            // does not wrap backwards across the seam. With 100 sections the step is 2π/99; at
            // least two sections are needed.
            float deltaFi = MathHelper.TwoPi / (iloscSekcji - 1);
            for (int i = 0; i < iloscSekcji; ++i)
            {
                float fi = i * deltaFi;
                Vector3 wersorPromienia = new Vector3((float)Math.Cos(fi), (float)Math.Sin(fi), 0);
                // Even indices lie on the lower circle and odd ones on the upper, so a triangle
                // strip zig-zags between them: n sections give 2n vertices and 2n - 2 triangles.
                wierzcholki[2 * i].Position = promienDolny * wersorPromienia + polozeniePodstawy * Vector3.UnitZ; // Wierzchołek dolny
                wierzcholki[2 * i + 1].Position = promienGorny * wersorPromienia + (polozeniePodstawy + wysokosc) * Vector3.UnitZ; // Wierzchołek górny

                // Wektor normalny
                float przyprostokatna = (promienDolny - promienGorny); // Przyprostokątna pobocznicy stożka (BC)
                // The normal is perpendicular to the slanted side: its axial part is the radius
                // difference and its radial part the height, each divided by the slant length.
                // Example: radii 0.45 and 0.25 with height 0.55 give a slant of about 0.585, axial
                // 0.342 and radial 0.940. Equal radii give a purely radial normal; height 0 gives
                // (0,0,1) when the lower radius is larger and (0,0,-1) when it is smaller.
                float przeciwprostokatna = (float)Math.Sqrt(przyprostokatna * przyprostokatna + wysokosc * wysokosc); // Przeciwprostokątna pobocznicy stożka (CA)
                float skladowaOsiowa = przyprostokatna / przeciwprostokatna;
                float skladowaPromieniowa = wysokosc / przeciwprostokatna;
                Vector3 normalna = new Vector3((float)Math.Cos(fi) * skladowaPromieniowa, (float)Math.Sin(fi) * skladowaPromieniowa, skladowaOsiowa);
                wierzcholki[2 * i].Normal = normalna;
                wierzcholki[2 * i + 1].Normal = normalna;
                // u runs from 0 to 1 around the ring; the lower circle gets v = 1 and the upper v
                // = 0.
                wierzcholki[2 * i].TextureCoordinate = new Vector2(fi / MathHelper.TwoPi, 1);
                wierzcholki[2 * i + 1].TextureCoordinate = new Vector2(fi / MathHelper.TwoPi, 0);
            }
            return wierzcholki; // Zwrócenie tablicy wierzchołków
        }
        // Pomocnicza funkcja realizująca kwadrykę ograniczoną płaszczyznami z = 0, z = wysokość i powierzchnią obrotową opisaną parametrycznie dwoma promieniami
        static Kwadryka StworzKwadryke(GraphicsDevice gd, float promienDolny, float promienGorny, float polozeniePodstawy, float wysokosc, int iloscSekcji, Color kolor)
        {
            // Inicjalizacja buforu werteksów
            Kwadryka kwadryka = new Kwadryka();
            kwadryka.gd = gd;
            // Rysuj also uses it as the offset between bands.
            kwadryka.iloscWerteksowWPasmie = 2 * iloscSekcji;
            // Określenie tablicy wierzchołków
            VertexPositionNormalTexture[] wierzcholki = BudujTabliceWerteksowScietegoStozka(promienDolny, promienGorny, polozeniePodstawy, wysokosc, iloscSekcji, kolor);
            // Ustawienie wierzchołków w buforze wierzchołków
            kwadryka.ZbudujBuforWerteksow(wierzcholki);
            return kwadryka; // Zwrócenie referencji do kwadryki
        }
        // Realizacja ściętego stożka ograniczonego płaszczyznami z = 0 i z = wysokosc
        public static Kwadryka StworzScietyStozek(GraphicsDevice gd, float promienDolny, float promienGorny, float wysokosc, int iloscSekcji, Color kolor)
        {
            Kwadryka stozek = StworzKwadryke(gd, promienDolny, promienGorny, 0, wysokosc, iloscSekcji, kolor);
            stozek.typKwadryki = TypKwadryki.ScietyStozek;
            return stozek;
        }
        public static Kwadryka StworzWalec(GraphicsDevice gd, float promien, float wysokosc, int iloscSekcji, Color kolor)
        {
            // Equal radii make a cylinder, whose normals then have no axial part.
            Kwadryka walec = StworzKwadryke(gd, promien, promien, 0, wysokosc, iloscSekcji, kolor);
            walec.typKwadryki = TypKwadryki.Walec;
            return walec;
        }
        public static Kwadryka StworzStozek(GraphicsDevice gd, float promien, float wysokosc, int iloscSekcji, Color kolor)
        {
            // Top radius 0 shrinks the upper circle to the apex, leaving a cone.
            Kwadryka stozek = StworzKwadryke(gd, promien, 0, 0, wysokosc, iloscSekcji, kolor);
            stozek.typKwadryki = TypKwadryki.Stozek;
            return stozek;
        }
        public static Kwadryka StworzDysk(GraphicsDevice gd, float promienWewnetrzny, float promienZewnetrzny, int iloscSekcji, Color kolor)
        {
            // Height 0 puts both circles in the plane z = 0, giving a flat ring between the two
            // radii, with the outer radius passed as the lower circle.
            Kwadryka dysk = StworzKwadryke(gd, promienZewnetrzny, promienWewnetrzny, 0, 0, iloscSekcji, kolor);
            dysk.typKwadryki = TypKwadryki.Dysk;
            return dysk;
        }
        public static Kwadryka StworzKolo(GraphicsDevice gd, float promien, int iloscSekcji, Color kolor)
        {
            // Inner radius 0 fills the ring to the centre, giving a full circle in z = 0.
            Kwadryka kolo = StworzKwadryke(gd, promien, 0, 0, 0, iloscSekcji, kolor);
            kolo.typKwadryki = TypKwadryki.Kolo;
            return kolo;
        }
        public static Kwadryka StworzSfere(GraphicsDevice gd, float promien, int iloscSekcjiNaRownoleznikach, int iloscSekcjiNaPoludnikach, Color kolor)
        {
            Kwadryka kwadryka = new Kwadryka();
            kwadryka.gd = gd;
            kwadryka.typKwadryki = TypKwadryki.Sfera;
            // Each band is one ring of 2 × iloscSekcjiNaRownoleznikach vertices, and there is one
            // band per step in polar angle.
            kwadryka.iloscWerteksowWPasmie = 2 * iloscSekcjiNaRownoleznikach;
            kwadryka.iloscPasm = iloscSekcjiNaPoludnikach;
            List<VertexPositionNormalTexture> wierzcholki = new List<VertexPositionNormalTexture>(kwadryka.iloscPasm * kwadryka.iloscWerteksowWPasmie * 2);
            // Polar angle lambda runs from 0 at the +Z pole to π at the -Z pole; with 100 steps
            // each band spans π/100.
            double deltaLambda = Math.PI / iloscSekcjiNaPoludnikach;
            for (int i = 0; i < iloscSekcjiNaPoludnikach; ++i)
            {
                double lambda = i * deltaLambda;
                double lambda1 = (i + 1) * deltaLambda;
                // z0 and pr0 are the height and circle radius at lambda, z1 and pr1 at lambda1; z1
                // is below z0, so z0 - z1 is positive. In band 0 pr0 is 0, so its upper circle
                // shrinks to the pole point.
                float z0 = (float)(promien * Math.Cos(lambda));
                float z1 = (float)(promien * Math.Cos(lambda1));
                float pr0 = (float)(promien * Math.Sin(lambda));
                float pr1 = (float)(promien * Math.Sin(lambda1));
                // Passing pr1 at z1 as the lower circle and pr0 as the upper keeps the builder's
                // vertex order, so even vertices sit at lambda1 and odd ones at lambda.
                VertexPositionNormalTexture[] tablicaWerteksowPasma = BudujTabliceWerteksowScietegoStozka(pr1, pr0, z1, (z0 - z1), iloscSekcjiNaRownoleznikach, kolor);
                // Określenie wektorów normalnych
                double deltaBeta = 2 * Math.PI / (iloscSekcjiNaRownoleznikach - 1);
                // The builder gives every vertex in a band the same cone slope, which would light
                // the sphere in flat rings. Each normal is replaced by its vertex's own unit
                // direction from the centre, (cos β sin λ, sin β sin λ, cos λ). The step 2π/(n -
                // 1) matches the builder's, so beta equals each vertex's angle.
                for (int j = 0; j < iloscSekcjiNaRownoleznikach; ++j)
                {
                    double beta = j * deltaBeta;
                    tablicaWerteksowPasma[2 * j].Normal.X = (float)(Math.Cos(beta) * Math.Sin(lambda1));
                    tablicaWerteksowPasma[2 * j].Normal.Y = (float)(Math.Sin(beta) * Math.Sin(lambda1));
                    tablicaWerteksowPasma[2 * j].Normal.Z = (float)(Math.Cos(lambda1));
                    tablicaWerteksowPasma[2 * j + 1].Normal.X = (float)(Math.Cos(beta) * Math.Sin(lambda));
                    tablicaWerteksowPasma[2 * j + 1].Normal.Y = (float)(Math.Sin(beta) * Math.Sin(lambda));
                    tablicaWerteksowPasma[2 * j + 1].Normal.Z = (float)(Math.Cos(lambda));
                }
                // v = lambda/π spreads the texture from v = 0 at +Z to v = 1 at -Z over the whole
                // sphere instead of repeating 0 to 1 per band; u = beta/2π still runs 0 to 1
                // around.
                for (int j = 0; j < iloscSekcjiNaRownoleznikach; ++j)
                {
                    double beta = j * deltaBeta;
                    tablicaWerteksowPasma[2 * j].TextureCoordinate = new Vector2((float)beta / MathHelper.TwoPi, (float)lambda1 / MathHelper.Pi);
                    tablicaWerteksowPasma[2 * j + 1].TextureCoordinate = new Vector2((float)beta / MathHelper.TwoPi, (float)lambda / MathHelper.Pi);
                }
                wierzcholki.AddRange(tablicaWerteksowPasma); // Dodanie tablicy aktualnego pasma na listę wierzchołków
            }
            kwadryka.ZbudujBuforWerteksow(wierzcholki.ToArray()); // Zbudowanie bufora z wierzchołków wszystkich pasm
            return kwadryka;
        }
        private void ZbudujBuforWerteksow(VertexPositionNormalTexture[] tablicaWerteksow)
        {
            // Sized to the array; WriteOnly suits a buffer that is filled once by SetData and then
            // only read for drawing.
            buforWerteksow = new VertexBuffer(gd, VertexPositionNormalTexture.VertexDeclaration, tablicaWerteksow.Length, BufferUsage.WriteOnly);
            buforWerteksow.SetData<VertexPositionNormalTexture>(tablicaWerteksow);
        }
        public TypKwadryki TypKwadryki { get { return typKwadryki; } }
        public VertexBuffer BuforWerteksow { get { return buforWerteksow; } }
        public int IloscWerteksowWPasmie { get { return iloscWerteksowWPasmie; } }
        public int IloscPasm { get { return iloscPasm; } }
        public void Rysuj(Effect efekt)
        {
            // Each pass is applied before drawing so its shaders and states are in use; the
            // effect's parameters must already be set by the caller.
            foreach (EffectPass effectPass in efekt.CurrentTechnique.Passes)
            {
                effectPass.Apply();
                gd.SetVertexBuffer(buforWerteksow);
                for (int przebieg = 0; przebieg < IloscPasm; ++przebieg)
                {
                    // Each band is its own strip, so no triangles join the end of one band to the
                    // start of the next. Band b starts at b × iloscWerteksowWPasmie and draws that
                    // count minus 2 triangles: with 100 sections per latitude, band 3 starts at
                    // vertex 600 and draws 198 triangles.
                    gd.DrawPrimitives(PrimitiveType.TriangleStrip, przebieg * iloscWerteksowWPasmie, IloscWerteksowWPasmie - 2);
                }
            }
        }
    }
}
