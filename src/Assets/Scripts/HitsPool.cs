/*
 * Builds a pool of floating hit texts from a sample once and hands it to Hits. It then keeps its
 * own scale equal to the main camera's orthographic size.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitsPool : MonoBehaviour
{
    [SerializeField]
    private HitsTextComponent sample;
    [SerializeField]
    private int objectCount = 50;

    private void Awake()
    {
        // A non-empty pool means it was already built, so this instance adds nothing.
        if (Hits.Sample.Length > 0)
            return;

        sample.gameObject.SetActive(false);

        List<HitsTextComponent> hitsText = new List<HitsTextComponent>();
        for (int i = 0; i < objectCount; i++)
        {
            var hit = Instantiate(sample);
            hit.getTransform.SetParent(transform);
            // The parent is scaled to the orthographic size, so a size of 5 gives each text an
            // effective scale of 0.05.
            hit.getTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            hitsText.Add(hit);
        }

        Hits.SetHitsComponent(hitsText.ToArray());
    }

    private void Update()
    {
        if (transform.localScale.x != Camera.main.orthographicSize)
        {
            transform.localScale = new Vector3(Camera.main.orthographicSize, Camera.main.orthographicSize, Camera.main.orthographicSize);
        }
    }

}
