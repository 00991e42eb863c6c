/*
 * Queues floating damage numbers and shows them with a pool of HitsTextComponent instances set
 * through SetHitsComponent. AddNewHit appends to the queue. Each UpdateHitList call handles at
 * most the head entry: it drops it if it lies behind the camera, leaves it queued while no
 * component is free, or otherwise fills a free component with its text, size and color and
 * activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Hits  {
    /// <summary>
    /// Empty until SetHitsComponent is called; with no components, hits are never shown, but those
    /// behind the camera are still dropped.
    /// </summary>
    private static HitsTextComponent[] sample = new HitsTextComponent[0];

    public static HitsTextComponent[] Sample {
        get {
            return sample;
        }
    }

    public static void SetHitsComponent(HitsTextComponent[] components) {
        sample = components;
    }

    internal static List<HitText> CurrentNewHitsList = new List<HitText>();

    internal class HitText {
        internal Vector3 Position;
        internal float Damage;
        internal Color Color;
        internal int FontSize;
        internal float LifeTime;
    }

    /// <summary>
    /// A negative dot product between the camera's forward direction and the vector to the point
    /// means it lies behind the camera plane. With the camera at the origin facing +z, a point at
    /// z=-5 gives -5 and counts as behind; a point exactly on the plane does not.
    /// </summary>
    private static bool IsBehind(Vector3 position) {
        if (Vector3.Dot(Camera.main.transform.TransformDirection(Vector3.forward), position - Camera.main.transform.position) < 0) {
            return true;
        }
        return false;
    }

    public static void AddNewHit(Vector3 position, float damage, Color color, int fontSize, float lifeTime) {
        CurrentNewHitsList.Add(new HitText {
            Position = position,
            Damage = damage,
            Color = color,
            FontSize = fontSize,
            LifeTime = lifeTime
        });
    }

    public static void UpdateHitList() {
        if (CurrentNewHitsList.Count > 0) {
            int i = 0;
            int freeIndex = -1;
            // The first component that is not active and enabled is the free one.
            for (i = 0; i < Sample.Length; i++) {
                if (!Sample[i].isActiveAndEnabled) {
                    freeIndex = i;
                    break;
                }
            }
            // Checked before the free-slot test, so hits behind the camera are discarded even when
            // the pool is full. A visible hit waits at the head of the queue and holds back later
            // ones until a component frees.
            if (IsBehind(CurrentNewHitsList[0].Position)) {
                CurrentNewHitsList.RemoveAt(0);
                return;
            }
            if (freeIndex == -1) {
                return;
            }
            Color clearColor = CurrentNewHitsList[0].Color;
            clearColor.a = 0;
            Sample[freeIndex].getText.fontSize = CurrentNewHitsList[0].FontSize;
            Sample[freeIndex].getText.text = CurrentNewHitsList[0].Damage.ToString();
            // Runs after the font size and text are set, since the preferred size it copies
            // depends on both.
            Sample[freeIndex].getTransform.sizeDelta = new Vector2(Sample[freeIndex].getText.preferredWidth, Sample[freeIndex].getText.preferredHeight);
            Sample[freeIndex].getText.color = CurrentNewHitsList[0].Color;
            Sample[freeIndex].SetOptions(clearColor, CurrentNewHitsList[0].LifeTime, CurrentNewHitsList[0].Position);
            Sample[freeIndex].gameObject.SetActive(true);
            CurrentNewHitsList.RemoveAt(0);
        }
    }
}
