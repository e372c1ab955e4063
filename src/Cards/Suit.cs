/*
 * The four card suits, numbered zero to three in declared order.
 */
namespace Cards
{
    public enum Suit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }
}
