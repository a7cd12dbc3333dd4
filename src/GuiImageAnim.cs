/*
 * Fades an Image's alpha between the value it had at Awake and zero. Show and Hide set the
 * direction and enable the component, so Update runs until the target is reached and then disables
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiImageAnim : MonoBehaviour
{
	public float speed = 4f;
	public bool disableObjectOnHide;

	private Image image;
	private float showAlpha;
	private bool show = true;
	private bool awaked;

	void Awake()
	{
		// Show, Hide and ShowWithoutAnim call Awake themselves if Unity has not yet, so this flag
		// keeps the setup to a single run.
		if(awaked)
		{
			return;
		}
		awaked = true;
		image = GetComponent<Image>();
		showAlpha = image.color.a;
		enabled = false;
	}

	public void Show()
	{
		if(!awaked)
		{
			Awake();
		}
		show = true;
		enabled = true;
		if(disableObjectOnHide)
		{
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if(!awaked)
		{
			Awake();
		}
		show = false;
		enabled = true;
	}

	public void ShowWithoutAnim()
	{
		if(!awaked)
		{
			Awake();
		}
		show = true;
		enabled = false;
		SetAlpha(showAlpha);
		if(disableObjectOnHide)
		{
			gameObject.SetActive(true);
		}
	}

	void Update()
	{
		float targetAlpha = show ? showAlpha : 0f;
		// The step is scaled by showAlpha, so a full fade takes 1/speed seconds of unscaled time:
		// with speed 4, a quarter second.
		float alpha = Mathf.MoveTowards(image.color.a, targetAlpha, Time.unscaledDeltaTime * speed * showAlpha);
		SetAlpha(alpha);
		// MoveTowards returns the target exactly once it arrives, so this equality check does end
		// the fade.
		if(alpha == targetAlpha)
		{
			enabled = false;
			if(!show && disableObjectOnHide)
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void SetAlpha(float alpha)
	{
		Color c = image.color;
		c.a = alpha;
		image.color = c;
	}
}
