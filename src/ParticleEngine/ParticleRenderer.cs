namespace ZenriTec.ParticleEngine
{
    /// <summary>
    /// Selects which particle renderer is used; each supports a different set of render states.
    /// </summary>
    public enum ParticleRenderer
    {
        /// <summary>
        /// Renders particles using the SpriteBatch class that is built into the XNA library.
        /// Supports Additive, Alpha, and Opaque render states.
        /// </summary>
        SpriteBatch,
        /// <summary>
        /// Renders particles using the QuadRenderer class.  Can render particles using two textures.
        /// Supports Additive, Alpha, Opaque, and AlphaTest render states.
        /// </summary>
        QuadRenderer
    }
}
