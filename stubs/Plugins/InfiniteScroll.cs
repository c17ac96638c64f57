// Replacement for the Mopsicus InfiniteScroll Unity plug-in (not served by any registry): a vertical
// list whose items are copies of Prefab under this object, each filled through OnFill and placed by OnHeight.
using System;
using UnityEngine;

namespace Mopsicus.InfiniteScroll
{
    public class InfiniteScroll : MonoBehaviour
    {
        public GameObject Prefab;
        public Action<int, GameObject> OnFill = delegate { };
        public Func<int, int> OnHeight = delegate { return 100; };

        public void InitData(int count)
        {
            float y = 0;
            for (int i = 0; i < count; i++)
            {
                var item = Instantiate(Prefab, transform);
                item.name = "Item" + i;
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -y);
                y += OnHeight(i);
                OnFill(i, item);
            }
        }
    }
}
