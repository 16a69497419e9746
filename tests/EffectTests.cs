/*
 * Each effect asset is loaded on the game's own thread through the shared ContentManager and
 * checked for the technique and parameter names the game code looks up. The fade test then draws a
 * white sprite through alpha_fade into a small render target and reads the pixels back. Both tests
 * go through the fixture's Run, which blocks until the game thread has run the lambda and rethrows
 * any exception raised there.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// The four effects built by the GLSL effect stand-in (stubs/Mgfx) load through the game's
    /// ContentManager with the techniques and parameters the code names, and alpha_fade scales
    /// what a sprite leaves behind.
    /// </summary>
    [Collection("Game")]
    public class EffectTests
    {
        private readonly GameFixture f;

        public EffectTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Theory]
        [InlineData("alpha_fade", "", "fade")]
        [InlineData("colorize", "", "color")]
        [InlineData("wrapped_waves", "", "backBuffer waveform screenSize waveformSize scale scaledRadius pos progress blendColor")]
        [InlineData("distortion_waves", "DistortionBuffer DistortionRender",
            "backBuffer displacementMap center rotationVector distortionScale screenScale screenSize displacementTexSize displacementTex")]
        public void EffectLoadsWithNamedTechniquesAndParameters(string asset, string techniques, string parameters)
        {
            Effect effect = f.Run(() => DordeRaGame.ContentManager.Load<Effect>(asset));

            // Checked for every asset, including rows whose techniques string is empty and so
            // names none.
            Assert.NotEmpty(effect.Techniques[0].Passes);
            foreach (string name in techniques.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                Assert.NotNull(effect.Techniques[name]);
            }
            foreach (string name in parameters.Split(' '))
            {
                // Splitting without RemoveEmptyEntries works here because every row lists at least
                // one parameter; a name the effect lacks comes back null from the indexer and
                // fails the assertion.
                Assert.NotNull(effect.Parameters[name]);
            }
        }

        [Fact]
        public void AlphaFadeScalesSprite()
        {
            f.Run(() =>
            {
                GraphicsDevice device = DordeRaGame.GraphicsDevice;
                Effect effect = DordeRaGame.ContentManager.Load<Effect>("alpha_fade");
                Texture2D sprite = new Texture2D(device, 4, 4);
                sprite.SetData(Enumerable.Repeat(Color.White, 16).ToArray());
                RenderTarget2D target = new RenderTarget2D(device, 4, 4);
                SpriteBatch spriteBatch = new SpriteBatch(device);

                Color[] DrawAt(float fade)
                {
                    device.SetRenderTarget(target);
                    device.Clear(Color.Transparent);
                    effect.Parameters["fade"].SetValue(fade);
                    // Immediate mode sets the batch's own state at Begin, so the pass applied on
                    // the next line replaces its shader for this draw.
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    effect.CurrentTechnique.Passes[0].Apply();
                    spriteBatch.Draw(sprite, Vector2.Zero, Color.White);
                    spriteBatch.End();
                    // The target is unbound before GetData reads its 16 pixels, the 4 by 4 area
                    // that the sprite covers exactly.
                    device.SetRenderTarget(null);
                    Color[] pixels = new Color[16];
                    target.GetData(pixels);
                    return pixels;
                }

                // AlphaBlend adds the source to the destination scaled by one minus source alpha.
                // Over a target cleared to transparent that leaves just the source, so fade 0 must
                // emit all zeros and fade 1 the sprite's white unchanged.
                Assert.All(DrawAt(0f), p => Assert.Equal(Color.Transparent, p));
                Assert.All(DrawAt(1f), p => Assert.Equal(Color.White, p));
                effect.Parameters["fade"].SetValue(0.5f);
            });
        }
    }
}
