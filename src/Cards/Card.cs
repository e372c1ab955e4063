/*
 * Serializable playing card made of a suit and a face, convertible to a float equal to the face's
 * enum value, with a property that builds a card of random suit and face.
 */
using System;
using UnityEngine;

namespace Cards
{
    [Serializable]
    public struct Card
    {
        public Suit suit;
        public Face face;


        public static implicit operator float(Card c)
        {
            return (int)c.face;
        }
        public static Card Random
        {
            get
            {
                Card card = new Card();
                Suit[] suitArray = (Suit[])System.Enum.GetValues(typeof(Suit));
                Face[] faceArray = (Face[])System.Enum.GetValues(typeof(Face));
                card.suit = suitArray.RandomElement();
                card.face = faceArray.RandomElement();
                return card;
            }
        }
    }
}
