/*
 * Runs an XNA game loop that shows one textured sphere lit by the "phong" effect and spinning
 * about the vertical screen axis. Initialize builds the sphere and the camera matrices.
 * LoadContent loads the effect and its textures and sets the parameters that do not change. Each
 * Update changes World from input and elapsed time and copies the matrices into the effect, which
 * Draw then uses. XNA calls LoadContent from base.Initialize, so the effect exists before the
 * first Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace MojaPierwszaGraXNA
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Effect efekt;
        // Przekształcenia
        Matrix World;
        Matrix View;
        Matrix Projection;
        // Model symulowany
        Kwadryka sfera;
        // Stan klawiatury z poprzedniej klatki
        KeyboardState poprzedniaKlawiatura;

        public Game1()
        {
            Window.Title = "Modul 2. Oświetlenie: Laboratorium rozszerzone";
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Radius 0.75 with 100 sections each way fits inside the orthographic view below,
            // whose half-height is 1.
            sfera = Kwadryka.StworzSfere(graphics.GraphicsDevice, 0.75f, 100, 100, Color.White);
            // Inicjalizacja przekształceń
            Projection =
                Matrix.CreateOrthographic( // Rzutowanie równoległe
                    2f * graphics.GraphicsDevice.Viewport.AspectRatio, 2f, // Szerokość i wysokość prostokąta
                    0f, 100f);
            View =
                Matrix.CreateLookAt( // Ustawienie kamery
                    new Vector3(0, 0, 2), // Punkt patrzenia
                    new Vector3(0, 0, 0), // Punkt obserwowany
                    Vector3.Up); // Wektor w górę
            // A rotation by -π/2 about X maps the sphere's Z axis (0,0,1) onto (0,1,0), so its
            // poles, and the texture's top and bottom edges, face up and down on screen.
            World = Matrix.CreateRotationX(-MathHelper.PiOver2);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            efekt = Content.Load<Effect>("phong");
            // Macierz świata, widoku i rzutowania
            efekt.Parameters["WorldViewProjection"].SetValue(World * View * Projection);
            // Ustawienie macierzy świata do obliczenia pozycji i do obliczenia normalnych
            efekt.Parameters["World"].SetValue(World);
            // Kolor i parametry światła
            efekt.Parameters["Kolor"].SetValue(Color.White.ToVector4());
            efekt.Parameters["MapujKolorWerteksu"].SetValue(false);
            efekt.Parameters["OswietleniePerPixel"].SetValue(true);
            // Składniki światła we współrzędnych RGBA
            efekt.Parameters["Ca"].SetValue(new Vector4(0.5f, 0.5f, 0.5f, 1f));
            efekt.Parameters["Cd"].SetValue(new Vector4(0.75f, 0.75f, 0.75f, 1f));
            efekt.Parameters["Cd"].SetValue(new Vector4(1f, 1f, 1f, 1f));
            efekt.Parameters["Tekstura"].SetValue(
                Content.Load<Texture2D>("mapa_kolorow (tekstura)"));
            efekt.Parameters["Tekstura2"].SetValue(
                Content.Load<Texture2D>("mapa_rozblysku"));
        }

        protected override void UnloadContent()
        {
        }
        protected override void Update(GameTime gameTime)
        {
            // Wyjście przy wciśnięciu Back na padzie
            GamePadState gamePad1 = GamePad.GetState(PlayerIndex.One);
            if (gamePad1.Buttons.Back == ButtonState.Pressed)
                this.Exit();
            // Wyjście przy wciśnięciu Esc
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();
            // Przełączanie pełnego ekranu - spacja
            KeyboardState klawiatura = Keyboard.GetState();
            // Acts only in the frame where Space goes down; comparing with last frame's state
            // stops a held key from toggling every frame.
            if (klawiatura.IsKeyDown(Keys.Space) && !poprzedniaKlawiatura.IsKeyDown(Keys.Space))
                graphics.ToggleFullScreen();
            // Must run after the check each frame, or the next comparison would use a stale state.
            poprzedniaKlawiatura = klawiatura;
            // Pochylanie wokół osi X - strzałki w górę i w dół
            if (Keyboard.GetState().IsKeyDown(Keys.Up))
                World *= Matrix.CreateRotationX(-0.01f);
            // Multiplying on the right applies each rotation after the existing World, so the tilt
            // is about the fixed world X axis, 0.01 rad per frame while the key is held.
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
                World *= Matrix.CreateRotationX(0.01f);
            // Obrót wokół osi Y
            World *= Matrix.CreateRotationY(gameTime.ElapsedGameTime.Milliseconds / 3000f);

            // Bardzo istotne przekazywanie efektowi obliczonych przekształceń
            efekt.Parameters["WorldViewProjection"].SetValue(World * View * Projection);
            // The spin above adds the millisecond part of ElapsedGameTime divided by 3000 rad per
            // frame: 16 ms gives about 0.0053 rad, so one turn takes about 19 s. World goes to the
            // effect separately so it can place positions and normals in world space for lighting.
            // LoadContent set these values only once, so without this the sphere would not move on
            // screen.
            efekt.Parameters["World"].SetValue(World);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice urzadzenie = graphics.GraphicsDevice;
            urzadzenie.Clear(Color.Black);
            // CullNone draws triangles of either winding, so faces show no matter which order
            // their vertices were built in.
            urzadzenie.RasterizerState = RasterizerState.CullNone;
            sfera.Rysuj(efekt);
            base.Draw(gameTime);
        }
    }
}
