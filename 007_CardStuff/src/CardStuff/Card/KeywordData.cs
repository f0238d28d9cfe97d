/*
 * Holds a keyword's ID, name and description, set once in the constructor and exposed through
 * getter-only properties.
 */
using Action;
using Base;
using Base.Board;
using Base.Card;
using Core;
using Core.Card;


namespace CardStuff.Card
{
    public class KeywordData
    {
        public KeywordData(KeywordID id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }
        public KeywordID ID { get; }
        public string Name { get; }
        public string Description { get; }
    }
}
