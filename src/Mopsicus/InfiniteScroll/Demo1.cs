using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Mopsicus.InfiniteScroll {
    /// <summary>
    /// Basic example
    /// </summary>
    public class Demo1 : MonoBehaviour {

        /// <summary>
        /// Scroll view
        /// </summary>
        [SerializeField]
        private InfiniteScroll Scroll;

        /// <summary>
        /// Count
        /// </summary>
        [SerializeField]
        private int Count = 100;

        /// <summary>
        /// Initializing
        /// </summary>
        void Start () {
            Scroll.OnFill += OnFillItem;
            Scroll.OnHeight += OnHeightItem;
            Scroll.InitData (Count);
        }

        /// <summary>
        /// Called when filling data on item
        /// </summary>
        /// <param name="index">Item index</param>
        /// <param name="item">GameObject</param>
        private void OnFillItem (int index, GameObject item) {
            item.GetComponentInChildren<Text> ().text = index.ToString ();
        }

        /// <summary>
        /// Called when get height item
        /// </summary>
        /// <param name="index">Item index</param>
        /// <returns>Returns param</returns>
        private int OnHeightItem (int index) {
            return 150;
        }

        /// <summary>
        /// Scene load buttons
        /// </summary>
        /// <param name="index">Scene index</param>
        public void SceneLoad (int index) {
            SceneManager.LoadScene (index);
        }

    }

}
