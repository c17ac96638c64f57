/*
 * Forwards press and release on this sprite to the Conversation on the object named Control, so
 * holding starts recording and releasing stops it, and swaps the sprite to show the pressed state.
 */
using UnityEngine;

    public class Click : MonoBehaviour
    {
        public Conversation conversation;
        private SpriteRenderer thisRenderer;
        public Sprite click;
        public Sprite not;
        
        void Start()
        {
            conversation = GameObject.Find("Control").GetComponent<Conversation>();
            thisRenderer = GetComponent<SpriteRenderer>();
            
        }

        private void OnMouseDown()
        {
            conversation.StartRecording();
            thisRenderer.sprite = click;
        }

        private void OnMouseUp()
        {
            conversation.StopRecording();
            thisRenderer.sprite = not;
        }
    }
