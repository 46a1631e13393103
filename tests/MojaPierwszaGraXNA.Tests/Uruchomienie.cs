using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

// Kontekst GL należy do wątku, który go stworzył: gry powstają i znikają kolejno na wątku testu.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace MojaPierwszaGraXNA.Tests
{
    /// <summary>
    /// Runs Game1 through Run() for a number of drawn frames. klawisze(k) are the keys held in update k
    /// (from 1), sent as real SDL key events; rysuj(gra, k) is called in draw k, after Game1 has drawn.
    /// Records World, IsFullScreen and the keys held after every update.
    /// </summary>
    class Uruchomienie : DrawableGameComponent
    {
        public readonly List<Matrix> Swiat = new List<Matrix>();
        public readonly List<bool> PelnyEkran = new List<bool>();
        public readonly List<Keys[]> Klawisze = new List<Keys[]>();
        readonly int klatki;
        readonly Func<int, Keys[]> klawisze;
        readonly Action<Game1, int> rysuj;
        int rysowania;

        Uruchomienie(Game gra, int klatki, Func<int, Keys[]> klawisze, Action<Game1, int> rysuj) : base(gra)
        {
            this.klatki = klatki;
            this.klawisze = klawisze ?? (k => new Keys[0]);
            this.rysuj = rysuj ?? ((g, k) => { });
        }

        public static Uruchomienie Uruchom(int klatki, Func<int, Keys[]> klawisze = null, Action<Game1, int> rysuj = null)
        {
            try
            {
                using Game1 gra = new Game1();
                Uruchomienie uruchomienie = new Uruchomienie(gra, klatki, klawisze, rysuj);
                gra.Components.Add(uruchomienie);
                gra.Run();
                return uruchomienie;
            }
            finally
            {
                // MonoGame kolejkuje kontekst GL zamkniętej gry i usuwa go w pętli następnej gry, już po SDL_Quit,
                // co kończy się błędem GLX: kolejkę trzeba opróżnić.
                ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
        }

        public override void Update(GameTime gameTime)
        {
            Swiat.Add(Game.Content.Load<Effect>("phong").Parameters["World"].GetValueMatrix());
            Klawisze.Add(Keyboard.GetState().GetPressedKeys());
            PelnyEkran.Add(((GraphicsDeviceManager)Game.Services.GetService(typeof(IGraphicsDeviceManager))).IsFullScreen);
            Keys[] teraz = klawisze(Swiat.Count - 1), potem = klawisze(Swiat.Count);
            foreach (Keys klawisz in potem.Except(teraz))
                Wyslij(0x300, klawisz); // SDL_KEYDOWN
            foreach (Keys klawisz in teraz.Except(potem))
                Wyslij(0x301, klawisz); // SDL_KEYUP
        }

        public override void Draw(GameTime gameTime)
        {
            rysuj((Game1)Game, ++rysowania);
            if (rysowania >= klatki)
                Game.Exit();
        }

        public static Color[] Piksele(GraphicsDevice gd)
        {
            Color[] piksele = new Color[gd.PresentationParameters.BackBufferWidth * gd.PresentationParameters.BackBufferHeight];
            gd.GetBackBufferData(piksele);
            return piksele;
        }

        static readonly Dictionary<Keys, int> kodySdl = new Dictionary<Keys, int>
        {
            [Keys.Up] = 0x40000052, [Keys.Down] = 0x40000051, [Keys.Space] = 32, [Keys.Escape] = 27,
        };

        // SDL_Event: typ na początku, kod klawisza (keysym.sym) na bajcie 20
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        struct ZdarzenieSdl
        {
            [FieldOffset(0)] public uint Typ;
            [FieldOffset(20)] public int Klawisz;
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(ref ZdarzenieSdl zdarzenie);

        static void Wyslij(uint typ, Keys klawisz)
        {
            ZdarzenieSdl zdarzenie = new ZdarzenieSdl { Typ = typ, Klawisz = kodySdl[klawisz] };
            if (SDL_PushEvent(ref zdarzenie) != 1)
                throw new InvalidOperationException("SDL_PushEvent");
        }
    }
}
