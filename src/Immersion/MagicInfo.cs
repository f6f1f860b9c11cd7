/*
 * Keeps a fixed list of accepted point-code strings. Validate accepts only an exact match, and
 * Cast loads the resource named "Magic" plus the code and moves it to the Player-tagged object's
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Immersion
{
    [DisallowMultipleComponent]
    public class MagicInfo
    {
        private List<string> codeList = new List<string>();

        public MagicInfo()
        {
            codeList.Add("154172637");
            codeList.Add("15263741");
            codeList.Add("1631");
        }

        public bool Validate(string code)
        {
            if (codeList.Contains(code))
            {
                return true;
            }
            return false;
        }

        public void Cast(string code)
        {
            Vector3 playerPos = GameObject.FindWithTag("Player").transform.position;

            ResLoad.Load("Magic" + code).transform.position = playerPos;
        }
    }
}
