using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Hits  {
    private static HitsTextComponent[] sample = new HitsTextComponent[0];

    public static HitsTextComponent[] Sample {
        get {
            return sample;
        }
    }

    public static void SetHitsComponent(HitsTextComponent[] arr) {
        sample = arr;
    }

    internal static List<HitText> CurrentNewHitsList = new List<HitText>();

    internal class HitText {
        internal Vector3 Position;
        internal float Damage;
        internal Color Color;
        internal int FontSize;
        internal float LifeTime;
    }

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
            int counter = -1;
            for (i = 0; i < Sample.Length; i++) {
                if (!Sample[i].isActiveAndEnabled) {
                    counter = i;
                    break;
                }
            }
            if (IsBehind(CurrentNewHitsList[0].Position)) {
                CurrentNewHitsList.RemoveAt(0);
                return;
            }
            if (counter == -1) {
                return;
            }
            Color a = CurrentNewHitsList[0].Color;
            a.a = 0;
            Sample[counter].getText.fontSize = CurrentNewHitsList[0].FontSize;
            Sample[counter].getText.text = CurrentNewHitsList[0].Damage.ToString();
            Sample[counter].getTransform.sizeDelta = new Vector2(Sample[counter].getText.preferredWidth, Sample[counter].getText.preferredHeight);
            Sample[counter].getText.color = CurrentNewHitsList[0].Color;
            Sample[counter].SetOptions(a, CurrentNewHitsList[0].LifeTime, CurrentNewHitsList[0].Position);
            Sample[counter].gameObject.SetActive(true);
            CurrentNewHitsList.RemoveAt(0);
        }
    }
}
