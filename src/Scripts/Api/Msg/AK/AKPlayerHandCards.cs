/*
 * Parses one player's revealed hand: user ID, seat, cards, and the combination mask, type and max
 * flag. Unlike the other messages, it rejects the whole dictionary unless all six keys exist with
 * the expected types, and it converts numeric strings itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace VELLAVO.ApiModel
{
    public class AKPlayerHandCards : ApiParameter
    {
        #region Interface

        public string _userID;
        public int _seatID;
        public IList<AKPokerCard> _handCards;
        public int _combCardsMask;
        public int _combType;
        public bool _isMaxComb;

        public override bool FromDictionary(IDictionary dict)
        {
            // Keys "b", "d", "e" and "f" must arrive as strings; a numeric value fails the type
            // test and the method returns false.
            if (!dict.Contains("a") || !(dict["a"] is string)
                || !dict.Contains("b") || !(dict["b"] is string)
                || !dict.Contains("c") || !(dict["c"] is IList)
                || !dict.Contains("d") || !(dict["d"] is string)
                || !dict.Contains("e") || !(dict["e"] is string)
                || !dict.Contains("f") || !(dict["f"] is string))
            {
                return false;
            }

            _userID = dict["a"] as string;
            // int.Parse throws on non-numeric text, and no exception is caught here.
            _seatID = int.Parse(dict["b"] as string);
            _handCards = new List<AKPokerCard>();
            IList listCards = dict["c"] as IList;
            foreach (var data in listCards)
            {
                AKPokerCard pokerCard = new AKPokerCard();
                // On the first card FromObject rejects, the method returns false with _userID,
                // _seatID and the cards added so far already set.
                if (!pokerCard.FromObject(data))
                {
                    Debug.Log("invalid data");
                    return false;
                }
                _handCards.Add(pokerCard);
            }
            _combCardsMask = int.Parse(dict["d"] as string);
            _combType = int.Parse(dict["e"] as string);
            // Any positive number marks the maximum combination: "1" gives true, "0" or "-1"
            // false.
            _isMaxComb = int.Parse(dict["f"] as string) > 0;
            return true;
        }

        #endregion //Interface
    }
}
