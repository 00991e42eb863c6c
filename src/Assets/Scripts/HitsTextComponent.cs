/*
 * Animates one pooled hit label. After SetOptions stores the colour, lifetime and start point,
 * each LateUpdate fades the text and lifts it. When the lifetime ends, the label resets and
 * deactivates itself for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitsTextComponent : MonoBehaviour
{
    [SerializeField]
    private Text _Text;
    [SerializeField]
    private RectTransform _RectTransform;

    private float lifeTime;
    private Vector3 hitPosition;
    private float curTime;
    private Color clear;

    public RectTransform getTransform
    {
        get { return _RectTransform; }
    }

    public Text getText
    {
        get { return _Text; }
    }

    public void SetOptions(Color clearColor, float time, Vector3 hitPos)
    {
        clear = clearColor;
        lifeTime = time;
        hitPosition = new Vector3(hitPos.x, hitPos.y, hitPos.z);
    }

    bool firstY = true;

    private void LateUpdate()
    {
        // Alpha falls linearly with elapsed time. With lifeTime 2 and curTime 0.5, alpha is 0.75.
        clear.a = 1 - curTime / lifeTime;
        _Text.color = clear;

        // The first frame snaps the label to the hit point. Later frames raise it by one world
        // unit per second.
        if (firstY)
        {
            firstY = false;
            transform.position = hitPosition;
        }
        else
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime, transform.position.z);
        }

        curTime += Time.deltaTime;
        if (curTime > lifeTime)
        {
            // Resetting firstY and curTime lets the next activation start from the hit point at
            // full opacity.
            firstY = true;
            curTime = 0;
            gameObject.SetActive(false);
        }
    }
}
