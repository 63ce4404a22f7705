namespace ZenriTec.Objects.Game.AI
{
    /// <summary>
    /// Ships can behave with different strategies
    /// </summary>
    public enum ShipStrategy
    {
        Simple,
        Smart,
        Turtle
    }
}
