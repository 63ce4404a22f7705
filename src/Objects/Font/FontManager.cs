/*
 * Loads four bitmap fonts into the global content manager once, when the singleton is first used,
 * and returns them by FontType.
 */
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall;

namespace ZenriTec.Objects.Font
{
    public enum FontType { Republika, Republika2, RepublikaSmall, Kod1 }

    /// <summary>
    /// FontManager class is responsible for loading and unloading
    /// of all fonts used in this game.
    /// </summary>
	public sealed class FontManager
    {
        private readonly Dictionary<FontType, BitmapFont> mFonts = new Dictionary<FontType, BitmapFont>();

        /// <summary>
        /// The static initializer runs the private constructor once, so each font is loaded a
        /// single time for the whole game.
        /// </summary>
        private static readonly FontManager mInstance = new FontManager();

        private FontManager()
        {
            // Any load exception is caught: fonts added before the failure stay available, and the
            // later ones are simply absent.
            try
            {
                mFonts.Add(FontType.RepublikaSmall, new BitmapFont("Content\\font\\rep16", "Content\\font\\rep16.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Republika, new BitmapFont("Content\\font\\rep1", "Content\\font\\rep1.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Republika2, new BitmapFont("Content\\font\\rep2", "Content\\font\\rep2.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Kod1, new BitmapFont("Content\\font\\kod1", "Content\\font\\kod1.fnt", FlatRedBallServices.GlobalContentManager));
            }
            catch
            { }
        }

        public static FontManager Instance { get { return mInstance; } }

        public BitmapFont getFont(FontType type)
        {
            // An unloaded type returns null rather than throwing KeyNotFoundException, so callers
            // get null for a font that failed to load.
            if (!mFonts.ContainsKey(type))
            {
                return null;
            }
            return mFonts[type];
        }
    }
}
