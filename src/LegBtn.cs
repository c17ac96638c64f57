/*
 * Shows the subtitle button's state by swapping its sprite; Conversation.showSubtitle passes the
 * previous subtitle flag, so false shows the on sprite and true the off sprite.
 */
using UnityEngine;
using UnityEngine.UI;

    public class LegBtn : MonoBehaviour
    {
        public Sprite on;
        public Sprite off;
        private Image img;
        void Start()
        {
            img = GetComponent<Image>();
        }

        public void changeSprite( bool wasOn)
        {
            if (wasOn != true)
            {
                img.sprite = on;
                Debug.Log(" ta ON");

            }
            else
            {
                img.sprite = off;
                Debug.Log(" ta off");
            }
        }
    }
