/*
 * Defines a league by two ratings, each declared greater than 0; the pair is declared unique, so
 * no two leagues share both values.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    [ES.Constraints.Unique("decreaseRating", "increaseRating")]
    public struct League: ES.IComponent
    {
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.Greater, 0)]
        public Int32            decreaseRating;
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.Greater, 0)]
        public Int32            increaseRating;
    }
}
