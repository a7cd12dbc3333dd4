/*
 * Animates one near-miss popup. Show resets it and activates it. Update then eases it upward by
 * deltaY while growing from scale0 to scale1, and afterwards fades it, scales it to scale2 and
 * deactivates it. Init must run first to cache components, colours and the start position, and it
 * leaves the object inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class NearMissTxtAnim : MonoBehaviour
{

    Transform trans;

    public float speed = 1.2f;
    public float deltaY = 800;

    float lerpFactor;

    Image image;
    Text text;
    Color imageC0, imageC1, textC0, textC1;

    Vector3 showPos0, showPos1;
    public Vector3 scale0, scale1, scale2;

    public void Init()
    {
        trans = transform;
        image = GetComponentInChildren<Image>();
        text = GetComponentInChildren<Text>();
        imageC1 = image.color;
        imageC0 = imageC1;
        imageC0.a = 0;
        textC1 = text.color;
        textC0 = textC1;
        textC0.a = 0;
        showPos0 = trans.localPosition;
        showPos1 = showPos0;
        showPos1.y += deltaY;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (lerpFactor < 1)
        {
            // Easing toward 1.01 rather than 1 lets the factor actually cross 1. The later target
            // of 3.01 likewise lets it pass 3.
            lerpFactor = Mathf.Lerp(lerpFactor, 1.01f, Time.deltaTime * speed);
            trans.localPosition = Vector3.Lerp(showPos0, showPos1, lerpFactor);
            trans.localScale = Vector3.Lerp(scale0, scale1, lerpFactor);
        }
        else
        {

            lerpFactor = Mathf.Lerp(lerpFactor, 3.01f, Time.deltaTime * speed);
            if (lerpFactor > 1.5f)
            {
                // The image fades from factor 1.5 and the text and scale from 2; Lerp clamps, so
                // the image is fully transparent from 2.5.
                image.color = Color.Lerp(imageC1, imageC0, lerpFactor - 1.5f);
                text.color = Color.Lerp(textC1, textC0, lerpFactor - 2f);
                trans.localScale = Vector3.Lerp(scale1, scale2, lerpFactor - 2);
            }
            if (lerpFactor > 3)
            {
                gameObject.SetActive(false);

            }
        }

    }

    public void Show()
    {
        trans.localPosition = showPos0;
        trans.localScale = scale0;
        image.color = imageC1;
        text.color = textC1;

        lerpFactor = 0;
        gameObject.SetActive(true);
    }
}
