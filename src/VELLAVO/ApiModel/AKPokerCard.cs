/*
 * Represents a playing card as a colour and a point value, with point values for ace through king
 * and two jokers. Cards travel as dictionaries with "c" for colour and "p" for point, both as
 * strings. Score keeps points up to 10 and maps higher ones to 10, so an ace counts 1 and a king
 * counts 10.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// Points are ace-low from 1 to 13. Jokers are 15 and 16, and 14 is not used. These are mutable
    /// static fields, not const values.
    /// </summary>
    public static class PokerCardPoint
    {

        public static int A = 1;
        public static int P2 = 2;
        public static int P3 = 3;
        public static int P4 = 4;
        public static int P5 = 5;
        public static int P6 = 6;
        public static int P7 = 7;
        public static int P8 = 8;
        public static int P9 = 9;
        public static int P10 = 10;
        public static int PJ = 11;
        public static int PQ = 12;
        public static int PK = 13;
        public static int BlackJoker = 15;
        public static int RedJoker = 16;
    }

    public class AKPokerCard : ApiParameter
    {
        public int _color;
        public int _point;

        /// <summary>
        /// An empty card has colour 0 and point 0, so its Score is 0.
        /// </summary>
        public AKPokerCard()
        {
            _color = 0;
            _point = 0;
        }

        public AKPokerCard(int color, int point)
        {
            _color = color;
            _point = point;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["c"] = _color.ToString();
            dict["p"] = _point.ToString();
            return dict;
        }


        /// <summary>
        /// Returns false only for a null dictionary. Missing or unreadable keys are read with the
        /// default 0.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            _color = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _point = ApiParamHelper.GetIntFromIDict(dict, "p", 0);
            return true;
        }

        public bool IsJoker()
        {
            // True for point 15 or 16, whatever the colour.
            return (_point == PokerCardPoint.BlackJoker) || (_point == PokerCardPoint.RedJoker);
        }

        public bool IsBlackJoker()
        {
            return (_point == PokerCardPoint.BlackJoker);
        }

        /// <summary>
        /// 计算牌的点数
        /// </summary>
        public int Score
        {
            get
            {
                // Any point above 10 scores 10: J (11), Q (12), K (13) and also jokers (15, 16). A
                // point of 7 scores 7.
                if (this._point > PokerCardPoint.P10)
                    return 10;
                else
                    return this._point;
            }
        }

    }
}
