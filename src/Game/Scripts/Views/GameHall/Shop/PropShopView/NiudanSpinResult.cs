/*
 * Parses a spin result: "a" is a list holding one inner reward list per spin. _level is never read
 * from the response; it stays whatever the client sets.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // gashapon_spin的结果：每扭一次一组奖励
    public class NiudanSpinResult : ApiParameter
    {
        public List<List<NiudanReward>> _result = new List<List<NiudanReward>>();

        // 客户端设置：扭蛋机等级
        public NiudanLevel _level;

        public override bool FromDictionary(IDictionary dict)
        {
            // A missing "a" also fails here, because the indexer yields no IList.
            if (dict == null || !(dict["a"] is IList))
            {
                return false;
            }

            _result.Clear();
            foreach (object spin in dict["a"] as IList)
            {
                List<NiudanReward> rewards = new List<NiudanReward>();
                // One inner entry that is not a valid reward list fails the whole parse, and the
                // groups before it stay in _result.
                if (!ApiParamHelper.TryGetList(spin as IList, rewards))
                {
                    return false;
                }
                _result.Add(rewards);
            }
            return true;
        }
    }
}
