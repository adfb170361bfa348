/*
 * Turns a card's color and point codes into sprite asset names and loads each sprite through the
 * shared asset cache. Every public getter fills three static lookup tables on its first call. It
 * then builds a name by joining a size prefix ("Small", "Mini", "Big") or a red/black word with
 * the suit or point text. Jokers and ordinary cards take separate branches, and several getters
 * return null for the kind of card they do not draw.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class PokerCardSprite
    {
        /// <summary>
        /// Color codes 1–4 map to suit words, which follow a "Small" or "Big" prefix to name suit
        /// icons.
        /// </summary>
        static private Dictionary<int, string> _colorName = new Dictionary<int, string>();
        static private Dictionary<int, string> _pointName = new Dictionary<int, string>();
        /// <summary>
        /// Gives "Black" or "Red" for each color code, placed before the point text; color 3 with
        /// point code 10 yields "Red10".
        /// </summary>
        static private Dictionary<int, string> _pointColorName = new Dictionary<int, string>();

        /// <summary>
        /// Set before Init runs, so every later getter call skips refilling the tables.
        /// </summary>
        static private bool _isInited;

        public static Sprite GetSmallJoker(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            // The color argument is ignored here; any non-joker point returns null.
            if ((point == PokerCardPoint.BlackJoker) ||
                (point == PokerCardPoint.RedJoker))
            {
                return GetCardSprite("Small" + _pointName[point]);
            }
            return null;
        }

        public static Sprite GetMiniJoker(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if ((point == PokerCardPoint.BlackJoker) ||
                (point == PokerCardPoint.RedJoker))
            {
                return GetCardSprite("Mini" + _pointName[point]);
            }
            return null;
        }

        public static Sprite GetSmallPoint(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if (point == PokerCardPoint.BlackJoker || point == PokerCardPoint.RedJoker)
            {
                return null;
            }
            // Indexing throws KeyNotFoundException when the color is outside 1–4 or the point was
            // not registered in Init.
            return GetCardSprite(_pointColorName[color] + _pointName[point]);
        }

        public static Sprite GetSmallColor(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if ((point == PokerCardPoint.BlackJoker) ||
                (point == PokerCardPoint.RedJoker))
            {
                // Jokers have no suit, so the bare joker name such as "BlackJoker" is loaded
                // instead of a suit icon.
                return GetCardSprite(_pointName[point]);
            }
            return GetCardSprite("Small" + _colorName[color]);
        }

        public static Sprite GetBigColor(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if ((point == PokerCardPoint.BlackJoker) ||
                (point == PokerCardPoint.RedJoker))
            {
                return GetCardSprite(_pointName[point]);
            }
            // Any point from PJ to PK inclusive gets no big suit sprite and returns null.
            if (((point >= PokerCardPoint.PJ) && (point <= PokerCardPoint.PK)))
            {
                return null;
            }
            return GetCardSprite("Big" + _colorName[color]);
        }

        public static Sprite GetBigJoker(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if (point == PokerCardPoint.BlackJoker || point == PokerCardPoint.RedJoker)
            {
                return GetCardSprite("Big" + _pointName[point]);
            }
            return null;
        }

        public static Sprite GetBigPoint(int color, int point)
        {
            if (!_isInited)
            {
                _isInited = true;
                Init();
            }
            if (point == PokerCardPoint.BlackJoker || point == PokerCardPoint.RedJoker)
            {
                // Unlike GetSmallPoint, jokers here return the bare joker sprite rather than null.
                return GetCardSprite(_pointName[point]);
            }
            return GetCardSprite(_pointColorName[color] + _pointName[point]);
        }

        static void Init()
        {
            // Each name is the code's own decimal text, so code 7 becomes "7".
            for (int i = PokerCardPoint.P2; i <= PokerCardPoint.P10; i++)
            {
                _pointName[i] = i.ToString();
            }

            _pointName[PokerCardPoint.A] = "A";
            _pointName[PokerCardPoint.PJ] = "J";
            _pointName[PokerCardPoint.PQ] = "Q";
            _pointName[PokerCardPoint.PK] = "K";
            _pointName[PokerCardPoint.BlackJoker] = "BlackJoker";
            _pointName[PokerCardPoint.RedJoker] = "RedJoker";

            //1-Club 2-Diamond 3-Heart 4-Spade
            _colorName[1] = "Club";
            _colorName[2] = "Diamond";
            _colorName[3] = "Heart";
            _colorName[4] = "Spade";
            _pointColorName[1] = "Black";
            _pointColorName[2] = "Red";
            _pointColorName[3] = "Red";
            _pointColorName[4] = "Black";
        }
        static Sprite GetCardSprite(string spriteAssetName)
        {
            // Every sprite is requested by name from the cache manager, so repeated lookups of one
            // name go through its cache.
            return AssetCacheManager.Instance().LoadSpriteWithCache(spriteAssetName);
        }
    }
}
