/*
 * In play mode, sets an Adventure Creator TintMap's colour modifier to the colors entry indexed by
 * the weather variable's integer. This happens on enable and after each save load.
 */
using AC;
using UnityEngine;

[ExecuteInEditMode]
public class WeatherTintmap : MonoBehaviour {
    

	[SerializeField]
	public Color[] colors = new Color[3];

    public Color defaultColor = new Color(1, 1, 1, 1);
	void ColorTint(){
        GVar weatherVar = GlobalVariables.GetVariable (1, false);
        if (weatherVar != null) { 
            TintMap tintMap = GetComponent<TintMap>();
            tintMap.colorModifier = colors[weatherVar.IntegerValue];

            // An entry left as fully transparent black counts as unset. With weather 2 and
            // colors[2] at (0,0,0,0), the tint becomes defaultColor, which is white unless
            // changed.
            if (tintMap.colorModifier == new Color(0, 0, 0, 0))
            {
                tintMap.colorModifier = defaultColor;
            }
        }
	}

	public void OnFinishLoading(){
		ColorTint ();
	}

	void OnEnable(){
        // The component also runs in the editor, but hooking the event and tinting happen only
        // while playing.
        if (Application.isPlaying)
        {
            KickStarter.eventManager.OnFinishLoading += OnFinishLoading;
            ColorTint();
        }
	}

	void OnDisable(){
        if (Application.isPlaying && KickStarter.eventManager)
        {
            KickStarter.eventManager.OnFinishLoading -= OnFinishLoading;
        }
	}
}
