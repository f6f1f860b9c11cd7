/*
 * Marks one touchable point of the drawing pad and carries its code string. Active and Normalize
 * switch its Image between the two sprites, and MagicBook sets and clears the two flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Immersion;
namespace Immersion
{
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class MagicPoint : MonoBehaviour
    {
        [SerializeField] private Sprite normalSprite;
        [SerializeField] private Sprite activeSprite;

        /// <summary>
        /// isOriginDone means a line starts here, and isTerminalDone means the line that starts
        /// here has been ended at another point.
        /// </summary>
        [HideInInspector] public bool isOriginDone = false;
        [HideInInspector] public bool isTerminalDone = false;

        private Image img;

        public string code;

        // Use this for initialization
        void Start()
        {
            img = GetComponent<Image>();
            img.sprite = normalSprite;
        }

        public void Active()
        {
            img.sprite = activeSprite;
        }

        public void Normalize()
        {
            img.sprite = normalSprite;
        }
    }
}
