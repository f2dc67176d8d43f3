/*
 * A UI Text whose setter clears on null or empty input, prepends Prefix, drops backslashes before
 * quotes, and redraws only when the result differs. Its width is fitted to the screen aspect. With
 * AspectAlign on, it follows aspect changes from enable to disable, and right-aligned text also
 * refits on every text set.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class VOText : Text
{
	public float Padding = 8f; //Used only when not right aligning
	public string Prefix = "";
	public bool AspectAlign = false;
	public bool AlignRight = false;

	public override string text
	{
		get { return m_Text; }
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(m_Text))
					return;
				m_Text = "";
				SetVerticesDirty();
			}
			else
			{
				bool CaseFound = false;
				int spaceIndex = value.IndexOf(' ');

				if ((value.IndexOf(' ') < spaceIndex) && !CaseFound)
				{
					value = value.Substring(spaceIndex + 1);
				}

				// Input say \"hi\" becomes say "hi", with Prefix in front.
				value = Prefix + value.Replace("\\\"", "\"");
				if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}

			// Runs even when the text was cleared or unchanged, since the fit depends on the
			// current preferred width.
			if(AlignRight) { OnAspectChanged(); }

		}
	}

	public override float preferredHeight
	{
		get
		{
			// Measures at the current width with unbounded height, so wrapped lines count toward
			// the height.
			var settings = GetGenerationSettings(new Vector2(rectTransform.sizeDelta.x, 0.0f));
			return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, settings) / pixelsPerUnit;
		}
	}

	public void OnAspectChanged()
	{
		float aspect = CustomCamera2D.GetAspectRatio();

		RectTransform rect = GetComponent<RectTransform>();
		PixelPerfectCamera screen = Camera.main.GetComponent<PixelPerfectCamera>();

		if(!AlignRight)
		{
			// Aspect 16/9 at reference height 270 gives 480, so text at x 40 with padding 8 gets
			// width 432.
			float max = (aspect * screen.refResolutionY) - rect.localPosition.x - Padding;
			
			rect.sizeDelta = new Vector2(max, rect.rect.height);
		}
		else
		{
			// Subtracts the gap from x to the reference width and a margin of 5% of the reference
			// width, then shrinks to the preferred width when that is positive and smaller.
			float max = (aspect * screen.refResolutionY) - (CustomCamera2D.ReferenceResolutionX - rect.localPosition.x) - (screen.refResolutionX * 0.05f);
			float preferred = preferredWidth;
			if(preferred > 0 && preferred < max) {max = preferred;}
			
			rect.sizeDelta = new Vector2(max, rect.rect.height);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if(AspectAlign)
		{
			CustomCamera2D.OnAspectChanged += OnAspectChanged;
			OnAspectChanged();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if(AspectAlign)
		{
			CustomCamera2D.OnAspectChanged -= OnAspectChanged;
		}
	}
}
