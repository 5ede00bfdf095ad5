/*
 * Fits every camera not on layer 10 into a centred 5:3 viewport, with bars above and below or at
 * the sides, one frame after start. Escape quits the application.
 */
using UnityEngine;
[ExecuteInEditMode]
public class RatioFix : MonoBehaviour {

    UnityEngine.Resolution[] resolutions; 

    void Start()
    {
        StartCoroutine("Do");
    }

    System.Collections.IEnumerator Do()
    {
        yield return new WaitForEndOfFrame();
        resolutions = Screen.resolutions;

        float targetaspect = 5f / 3f;

        // Takes the last entry of Screen.resolutions as the display's aspect ratio.
        float windowaspect = (float)resolutions[resolutions.Length-1].width / (float)resolutions[resolutions.Length-1].height;
        
        // Below 1 the screen is narrower than 5:3. For 4:3 the value is 1.333 / 1.667 = 0.8, so
        // the viewport gets height 0.8 and starts at y 0.1.
        float scaleheight = windowaspect / targetaspect;

        Camera[] camArray = FindObjectsOfType(typeof(Camera)) as Camera[];
        Debug.Log("!!! cam length " + camArray.Length);

        foreach (Camera camera in camArray)
        {
			if(camera.gameObject.layer!=10)
			{

				if (scaleheight < 1.0f)
				{
					Rect rect = camera.rect;

					rect.width = 1.0f;
					rect.height = scaleheight;
					rect.x = 0;
					rect.y = (1.0f - scaleheight) / 2.0f;

					camera.rect = rect;
				}
				else // add pillarbox
				{
					// For 16:9, scaleheight is 1.778 / 1.667 ≈ 1.067, so the width becomes 0.9375
					// and x becomes 0.03125, which centres the view.
					float scalewidth = 1.0f / scaleheight;

					Rect rect = camera.rect;

					rect.width = scalewidth;
					rect.height = 1.0f;
					rect.x = (1.0f - scalewidth) / 2.0f;
					rect.y = 0;

					camera.rect = rect;
				}
			}
        }
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
