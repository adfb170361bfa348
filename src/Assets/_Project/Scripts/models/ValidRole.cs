/*
 * Holds a role id, its card stars and grade, and a list of skin ids that starts empty rather than
 * null.
 */
using System.Collections.Generic;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;


namespace VELLAVO.ApiModel
{
    public class ValidRole
    {
        private int role_id;
        private int card_stars;
        private int card_grade;
        private List<int> skinIds = new List<int>();
    }
}
