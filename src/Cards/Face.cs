namespace Cards
{
    /// <summary>
    /// Card face; the number is the card's value.
    /// </summary>
    public enum Face
    {
        Ace = 1,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King
    }
}
