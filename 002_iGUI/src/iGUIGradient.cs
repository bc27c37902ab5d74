/*
 * Draws a vertical two-colour gradient by baking it into a texture and rendering that texture as
 * the background of a box. refreshRect compares the current settings and rect size with the values
 * stored at the last bake, and calls refreshTexture only when one of them differs. refreshTexture
 * clamps the inputs and fills solid bands on either side of a blend zone. Inside the zone, pixels
 * take colours from nearby rows at random to add grain. draw then paints the rect with the cached
 * style.
 */
using UnityEngine;

namespace iGUI
{
public class iGUIGradient : iGUIElement
{
    /// <summary>
    /// Created on the first bake and only resized on later bakes.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Texture2D texture = null;
    private GUIStyle style = new GUIStyle();
    /// <summary>
    /// The last* fields hold the settings used for the most recent bake. With the default public
    /// values (sharpness 1, white and black), these starting values differ, so the first
    /// refreshRect bakes.
    /// </summary>
    private float lastSharpness = 0;
    private float lastPosition = 0;
    private float lastGraininess = 0;
    private Rect lastRect = new Rect();
    private Color lastStartColor = Color.red;
    private Color lastEndColor = Color.red;
    private bool lastAutoGraininess = false;

    public Color startColor = Color.white;
    public Color endColor = Color.black;
    public float sharpness = 1f;
    public float position = 0.5f;
    public bool autoGraininess = true;
    public float graininess = 0f;

    public override void refreshRect() {
        base.refreshRect();

        // Only the rect's width and height are compared, so moving the element does not rebake the
        // texture.
        if (sharpness != lastSharpness ||
           position != lastPosition ||
           graininess != lastGraininess ||
           lastAutoGraininess != autoGraininess ||
           rect.height != lastRect.height ||
           rect.width != lastRect.width ||
           lastStartColor != startColor ||
           lastEndColor != endColor) {
            refreshTexture();
        }
    }

    private void refreshTexture() {
        if (position < 0) {
            position = 0;
        } else if (position > 1) {
            position = 1;
        }
        if (sharpness < 0.01f) {
            sharpness = 0.01f;
        }
        // The texture is a third of the rect's width and at least one pixel each way. For example,
        // a 300x200 rect bakes a 100x200 texture.
        int h = Mathf.RoundToInt(rect.height);
        int w = Mathf.RoundToInt(rect.width / 3);
        if (h < 1) {
            h = 1;
        }
        if (w < 1) {
            w = 1;
        }

        Color[] globalPixels = new Color[h * w];
        // d is the height of the blend zone in pixels, h / sharpness rounded. With h=200,
        // sharpness 1 gives d=200 and sharpness 2 gives d=100.
        int d = Mathf.RoundToInt(1f / sharpness * h);
        // Auto grain takes findGraininess of the colour distance, scales it by d/512 and then by
        // (average brightness + 1) / 2. For white to black with d=200: distance 1 gives 3, times
        // 200/512 gives about 1.17, and times 0.75 gives about 0.88 rows.
        if (autoGraininess) {
            graininess = findGraininess(findDistance(startColor, endColor)) * (d / 512f);
            graininess *= (findAverage(startColor, endColor) + 1f) * 0.5f;
        }
        // t centres the zone on position*h. With h=200, position 0.5 and d=100, t=50 and t2=150.
        // With low sharpness, t can be negative and t2 can exceed h, which is why the loops below
        // check their bounds.
        int t = Mathf.RoundToInt(position * h - d / 2f);
        int t2 = t + d;

        if (h < 1) {
            style.normal.background = null;
            return;
        } else {
            if (texture == null) {
                texture = new Texture2D(w, h, TextureFormat.ARGB32, false);
            } else {
                texture.Resize(w, h);
            }
        }

        // pixelArray holds one colour per row, without grain. The jitter pass reads from it, so
        // every jittered pixel samples the smooth gradient.
        Color[] pixelArray = new Color[h];
        for (int y = 0; y < t; y++) {
            for (int x = 0; x < w; x++) {
                globalPixels[y * w + x] = endColor;
            }
            pixelArray[y] = endColor;
        }

        for (int y = t2; y < h; y++) {
            for (int x = 0; x < w; x++) {
                globalPixels[y * w + x] = startColor;
            }
            pixelArray[y] = startColor;
        }

        for (int i = t; i < t2; i++) {
			if (i > -1 && i < h) {
				// The lerp factor (i - t) / d runs from 0 at row t to just under 1 at row t2,
				// blending from endColor towards startColor.
				pixelArray[i] = Color.Lerp(endColor, startColor, (float)(i - t) / (float)d);
			}
        }

        for (int y = t; y < t2; y++) {
			if (y > -1 && y < h) {
                for (int x = 0; x < w; x++) {
                    // Each pixel in the zone copies the row colour from a random offset of up to
                    // ±graininess rows and keeps its own row's alpha. An offset that lands outside
                    // the texture falls back to the pixel's own row.
                    int r = Mathf.RoundToInt(Random.Range(-graininess, graininess));
                    int y_prime = y + r;
                    if (y_prime > -1 && y_prime < h) {
                        globalPixels[y * w + x] = pixelArray[y_prime];
                        globalPixels[y * w + x].a = pixelArray[y].a;
                    } else {
                        globalPixels[y * w + x] = pixelArray[y];
                    }
                }
            }
        }

        texture.SetPixels(globalPixels);
        texture.Apply();
        style.normal.background = texture;
        style.border.left = w;
        style.border.right = w;
        
        // Position and sharpness are recorded after clamping, so a later out-of-range value
        // triggers a rebake and is clamped again.
        lastPosition = position;
        lastSharpness = sharpness;
        lastGraininess = graininess;
        lastRect = rect;
        lastStartColor = startColor;
        lastEndColor = endColor;
        lastAutoGraininess = autoGraininess;
    }

    /// <summary>
    /// Both setters go through refreshRect, so the texture is rebaked only when the value actually
    /// changed.
    /// </summary>
    public void setSharpness(float sharpness) {
        this.sharpness = sharpness;
        refreshRect();
    }

    public void setPosition(float position) {
        this.position = position;
        refreshRect();
    }

    internal override void draw()
    {
        beforeDraw();

        GUI.Box(rect, "", style);

        base.draw();
    }

    /// <summary>
    /// The mean absolute RGB difference, from 0 to 1. Alpha is ignored.
    /// </summary>
    private static float findDistance(Color c1, Color c2) {
        return (Mathf.Abs(c1.r - c2.r) + 
                Mathf.Abs(c1.g - c2.g) +
                Mathf.Abs(c1.b - c2.b)) / 3f;
    }

    /// <summary>
    /// A piecewise-linear curve in which closer colours get more grain: 20 below 0.09, falling to 8
    /// at 0.25, 5 at 0.33, 4 at 0.5 and 3 at 1. For example, 0.17 gives Lerp(20, 8, 0.5) = 14.
    /// </summary>
    private static float findGraininess(float distance) {
        if (distance < 0.09f) {
            return 20;
        } else if (distance < 0.25f) {
            float d = distance - 0.09f;
            return Mathf.Lerp(20f, 8f, d / 0.16f);
        } else if (distance < 0.33f) {
            float d = distance - 0.25f;
            return Mathf.Lerp(8f, 5f, d / 0.08f);
        } else if (distance < 0.5f) {
            float d = distance - 0.33f;
            return Mathf.Lerp(5f, 4f, d / 0.17f);
        } else if (distance < 1f) { 
            float d = distance - 0.5f;
            return Mathf.Lerp(4f, 3f, d / 0.5f);
        } else {
            return 3;
        }
    }

    /// <summary>
    /// The mean of the six RGB channels of both colours, from 0 to 1.
    /// </summary>
    private static float findAverage(Color c1, Color c2) {
        return (c1.r + c2.r + c1.g + c2.g + c1.b + c2.b) / 6f;
    }
}


}
