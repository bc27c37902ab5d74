using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{	
	/// <summary>
	/// Represents a iGUI slideshow element.
	/// </summary>
	public class iGUISlideShow : iGUIElement
	{
		/// <summary>
		/// Determines whether or not the slideshow should repeat itself.
		/// </summary>
		public bool loop;
		
		/// <summary>
		/// Represents the delay between an enabled image and the next disabled one.
		/// </summary>
		private float timeBetweenDisableEnable;
		
		/// <summary>
		/// Represents the length of the slideshow.
		/// </summary>
		private int imageCount;
		
		/// <summary>
		/// Object internal representation of Complete event so this event can have more than one callback and also actions set in the inspector.
		/// </summary>
		public iGUIAction[] onComplete = new iGUIAction[0];
		
		/// <summary>
		/// Object internal representation of Complete callback field so this callback can also be set in the inspector using node references.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback completeCallback = null;
		
		/// <summary>
		/// Images list.
		/// </summary>
		public Texture2D[] images = new Texture2D[0];
		
		/// <summary>
		/// Labels list.
		/// </summary>
		public GUIContent[] labels = new GUIContent[0];
		
		/// <summary>
		/// Sizes list
		/// </summary>
		public Vector2[] sizes = new Vector2[0];
		
		/// <summary>
		/// Scale modes list
		/// </summary>
		public iGUIImageScaleMode[] scaleModes = new iGUIImageScaleMode[0];
		
		/// <summary>
		/// Styles list
		/// </summary>
		/// <value>
		/// The styles.
		/// </value>
		[HideInInspector]
		public GUIStyle[] styles = new GUIStyle[0];
		
		/// <summary>
		/// Opacity values list.
		/// </summary>
		private List<float> opacities = new List<float>();
		
		/// <summary>
		/// Local boolean representations object showing whether or not an image is enabled.
		/// This list is separate from its object in the inspector because we need this to get changed in the playtime.
		/// </summary>
		private List<bool> enables = new List<bool>();
		
		/// <summary>
		/// How long should each image stay enabled.
		/// </summary>
		public float imageDuration = 2;
		
		/// <summary>
		/// How long should it take for the image to fade into the screen.
		/// </summary>
		public float imageFadeInTime = 1;
		
		/// <summary>
		/// How long should it take for the image to fade out of the screen.
		/// </summary>
		public float imageFadeOutTime = 1;
		
		/// <summary>
		/// How long should be the time between the current image fade out and next image fade in.
		/// </summary>
		public float imageBetweenTime = 0;
		
		/// <summary>
		/// Internal color representation so that we don't create unnecessary Color object on each draw call.
		/// </summary>
		private Color colorLocal = Color.white;
		
		/// <summary>
		/// Will the slideshow start other the next draw call?
		/// </summary>
		private bool willStart = true;
		
		/// <summary>
		/// Object internal representation whether or not the Object was enabled on last draw call so that stop coroutines list gets called when necessary.
		/// </summary>
		private bool lastEnabledLocal = true;
		
		/// <summary>
		/// Counts the runs of the slideshow; coroutines started in an earlier run stop at their next step.
		/// </summary>
		private int run = 0;
		
		/// <summary>
		/// Internal representation of the completed field.
		/// </summary>
		[HideInInspector]
		public bool completed = false;
		
		/// <summary>
		/// if false, images will become visible according to each one's order in the images list,
		/// otherwise, flash those images randomly.
		/// </summary>
		public bool shuffle = false;
		
		/// <summary>
		/// Constructor for serialization purpose
		/// </summary>
		public iGUISlideShow () { }
		
		/// <summary>
		/// Runs when the element is first created; it enlarges the default half-size placement and,
		/// outside play mode, supplies a placeholder image.
		/// </summary>
		public override void onCreate()
		{		
			// A box of exactly 0.5 on every side is treated as the default placement and is
			// widened to fill the container.
			if (Mathf.Approximately(positionAndSize.x, 0.5f)
				&& Mathf.Approximately(positionAndSize.y, 0.5f)
				&& Mathf.Approximately(positionAndSize.width, 0.5f)
				&& Mathf.Approximately(positionAndSize.height, 0.5f))
			{
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
			
			// Only in the editor, so a running slideshow with no images stays empty and never
			// starts.
			if (!Application.isPlaying && images.Length == 0)
			{
				images = new Texture2D[1];
				images[0] = iGUIRoot.getTexture("iGUILogoTransparent");
			}
		}
		
		protected override void afterInit ()
		{
			initActions(onComplete);
		}
		
		public override List<string> getEventNames ()
		{
			base.getEventNames ();
			eventNames.Add("Complete");
			return eventNames;
		}
		
		/// <summary>
		/// In play mode this prepares the runtime lists and styles; in the editor it keeps every
		/// per-image array the same length as images.
		/// </summary>
		public override void refreshStyle ()
		{	
			if (Application.isPlaying)
			{
				//Looping a one image slideshow just because they have 2 images to flash.
				if (images.Length == 1 && loop)
				{
					Texture2D image = images[0];
					images = new Texture2D[2];
					images[0] = image;
					images[1] = image;
					
					GUIContent label = labels[0];
					labels = new GUIContent[2];
					labels[0] = label;
					labels[1] = label;
					
					GUIStyle style = styles[0];
					styles = new GUIStyle[2];
					styles[0] = style;
					styles[1] = style;
					
					Vector2 size = sizes[0];
					sizes = new Vector2[2];
					sizes[0] = size;
					sizes[1] = size;
					
					iGUIImageScaleMode scaleMode  = scaleModes[0];
					scaleModes = new iGUIImageScaleMode[2];
					scaleModes[0] = scaleMode;
					scaleModes[1] = scaleMode;
					
					setInitialSizes();
				}
				
				// Clamped at zero, so a negative imageBetweenTime can only overlap the next
				// fade-in with the current fade-out, never start it before the delay is measured.
				// For example, a fade-out of 1 and a between time of -0.5 give 0.5; a between time
				// of -2 gives 0.
				if (imageFadeOutTime + imageBetweenTime < 0)
				{
					timeBetweenDisableEnable = 0;
				}
				else
				{
					timeBetweenDisableEnable = imageFadeOutTime + imageBetweenTime;
				}
				imageCount = images.Length;
				
				// The opacity and enable lists are filled up to imageCount, so calling refreshStyle
				// again does not append duplicates.
				for (int i = enables.Count; i < imageCount; i++)
				{
					opacities.Add(0);
					enables.Add(false);
				}
				
				//Recalculating each time because of imageCount change.
				for (int i = 0, len = styles.Length; i < len; i++)
				{
					styles[i].normal.background = images[i];
					iGUIRoot.applyImageScaleMode(styles[i], sizes[i], rect, scaleModes[i]);
				}
				
				// The order is shuffled here once at start; when looping, disableImage shuffles
				// again each time a pass ends.
				if (shuffle)
				{
					shuffleAll();
				}
			}
			else
			{
				if (styles.Length != images.Length)
				{
					System.Array.Resize(ref styles, images.Length);
				}
				if (labels.Length != images.Length)
				{
					System.Array.Resize(ref labels, images.Length);
				}
				if (sizes.Length != images.Length)
				{
					System.Array.Resize<Vector2>(ref sizes, images.Length);
				}
				if (scaleModes.Length != images.Length)
				{
					System.Array.Resize<iGUIImageScaleMode>(ref scaleModes, images.Length);
				}
				
				setInitialSizes();
				
				for (int i = 0, len = styles.Length; i < len; i++)
				{
					if (styles[i] == null)
					{
						styles[i] = new GUIStyle();
					}
					
					styles[i].normal.background = images[i];
					iGUIRoot.applyImageScaleMode(styles[i], sizes[i], rect, scaleModes[i]);
				}
			}
		}
		
		/// <summary>
		/// A size of (0,0) means "unset" and takes the texture's pixel size. Any other value is
		/// kept, so a size set in the inspector survives a refresh.
		/// </summary>
		private void setInitialSizes()
		{
			for (int i = 0, len = sizes.Length; i < len; i++)
			{
				if (sizes[i].x == 0 && sizes[i].y == 0)
				{
					// images[i] must not be null here, or reading width will throw.
					sizes[i].x = images[i].width;
					sizes[i].y = images[i].height;
				}
			}
		}
		
		internal override void draw()
		{
			// The first image starts after a fixed one-second delay. willStart is set again when
			// the element is re-enabled, so the sequence restarts from index 0.
			if (willStart && Application.isPlaying && imageCount > 0)
			{
				StartCoroutine(untilStopped(enableImage(0, 1)));
				willStart = false;
			}
			
			beforeDraw();
			for (int i = 0; i < imageCount; i++)
			{
				if (enables[i])
				{
					drawImage(i);
				}
			}
			
			base.draw();
		}
		
		void Update()
		{
			// Update runs every frame, also while the element is disabled and draw is not called.
			// The stops run only on the frame the element becomes disabled, and hide the images.
			if (lastEnabledLocal && !enabled)
			{
				run++;
				for (int i = 0; i < imageCount; i++)
				{
					enables[i] = false;
				}
			}
			
			if (!lastEnabledLocal && enabled)
			{
				willStart = true;
			}
			
			lastEnabledLocal = enabled;
		}
		
		/// <summary>
		/// Steps routine while the run it was started in is current, so a stop ends it.
		/// </summary>
		private System.Collections.IEnumerator untilStopped(System.Collections.IEnumerator routine)
		{
			int startRun = run;
			while (startRun == run && routine.MoveNext())
			{
				yield return routine.Current;
			}
		}
		
		/// <summary>
		/// Enables a image with the given delay.
		/// </summary>
		/// <returns>
		/// The image.
		/// </returns>
		/// <param name='index'>
		/// Index.
		/// </param>
		/// <param name='delay'>
		/// Delay.
		/// </param>
		private System.Collections.IEnumerator enableImage(int index, float delay)
		{
			float startTime = Time.realtimeSinceStartup;
			float timer = startTime + delay;
			while (Time.realtimeSinceStartup < timer)
			{
				yield return null;
			}
			
			enables[index] = true;
			
			startTime = Time.realtimeSinceStartup;
			timer = startTime + imageFadeInTime;
			
			float t = 0;
			// A fade-in time of 0 gives an infinite speed, but the loop never runs in that case
			// and the opacity jumps straight to 1.
			float speed = 1f/imageFadeInTime;
			while (Time.realtimeSinceStartup < timer)
			{
				t = (Time.realtimeSinceStartup - startTime) * speed;
				opacities[index] = Mathf.SmoothStep(0, 1, t);
				yield return null;
			}

			// Forced to exactly 1 because the last frame of the loop can leave t just under 1.
			opacities[index] = 1;

			StartCoroutine(untilStopped(waitImage(index)));
		}
		
		/// <summary>
		/// Waits an exact amount of time before disableing an element.
		/// </summary>
		/// <returns>
		/// The image.
		/// </returns>
		/// <param name='index'>
		/// Index.
		/// </param>
		private System.Collections.IEnumerator waitImage(int index)
		{
			float startTime = Time.realtimeSinceStartup;
			float timer = startTime + imageDuration;
			while (Time.realtimeSinceStartup < timer)
			{
				yield return null;
			}
			
			StartCoroutine(untilStopped(disableImage(index)));
		}
		
		/// <summary>
		/// Disables the image. After that, enables the right one and recursively
		/// calls enableImage for the right one.
		/// </summary>
		/// <returns>
		/// The image.
		/// </returns>
		/// <param name='index'>
		/// Index.
		/// </param>
		private System.Collections.IEnumerator disableImage(int index)
		{
			// Enable the next image.
			if (index + 1 == imageCount)
			{
				if (loop)
				{	
					if (shuffle)
					{
						shuffleAll();
					}
					
					// Flash the first image if the last one was reached.
					StartCoroutine(untilStopped(enableImage((index+1) % imageCount, timeBetweenDisableEnable)));
				}
			}
			else
			{
				StartCoroutine(untilStopped(enableImage(index+1, timeBetweenDisableEnable)));
			}
			
			float startTime = Time.realtimeSinceStartup;
			float timer = startTime + imageFadeOutTime;
			
			float t = 0;
			
			float speed = 1f/imageFadeOutTime;			
			
			while (Time.realtimeSinceStartup < timer)
			{
				t = (Time.realtimeSinceStartup - startTime) * speed;
				opacities[index] = Mathf.SmoothStep(1, 0, t);
				yield return null;
			}
			
			opacities[index] = 0;
			
			enables[index] = false;
			
			// Completion happens only after the last image has fully faded out, and only when not
			// looping. The event, the callback and the actions then run in that order.
			if (index + 1 == imageCount && !loop)
			{
				completed = true;
				
				setEnabled(false);
				
				executeEvent("Complete");
				
				if (completeCallback != null)
				{
					completeCallback(this);
				}
				
				executeActions(onComplete);
			}
		}
		
		/// <summary>
		/// Draws the image.
		/// </summary>
		/// <param name='index'>
		/// Index.
		/// </param>
		private void drawImage(int index)
		{
			float colorAlpha = GUI.color.a;
			colorLocal.a = colorAlpha * opacities[index];
			GUI.color = colorLocal;
			
			GUI.Box(rect, labels[index], styles[index]);		

			colorLocal.a = colorAlpha;
			GUI.color = colorLocal;
		}
		
		/// <summary>
		/// Shuffles all the images.
		/// </summary>
		private void shuffleAll()
		{
			// Each pass swaps the last unshuffled place with a random one at or before it.
			int n = images.Length;
			
			while (n > 1)
			{
				int k = Random.Range(0, n);
				n--;
				
				Texture2D image = images[n];
				images[n] = images[k];
				images[k] = image;
				
				GUIContent label = labels[n];
				labels[n] = labels[k];
				labels[k] = label;
				
				GUIStyle style = styles[n];
				styles[n] = styles[k];
				styles[k] = style;
				
				bool enable = enables[n];
				enables[n] = enables[k];
				enables[k] = enable;
				
				float opacity = opacities[n];
				opacities[n] = opacities[k];
				opacities[k] = opacity;
				
				Vector2 size = sizes[n];
				sizes[n] = sizes[k];
				sizes[k] = size;
				
				iGUIImageScaleMode scaleMode = scaleModes[n];
				scaleModes[n] = scaleModes[k];
				scaleModes[k] = scaleMode;
			}
		}
		
		/// <summary>
		/// Adds an image to the end of the current slide
		/// </summary>
		public void addImage(Texture2D image, iGUIImageScaleMode scaleMode)
		{
			System.Array.Resize(ref images, images.Length + 1);
			images[images.Length - 1] = image;
			
			enables.Add(false);
			opacities.Add(0);
			
			if (styles.Length != images.Length)
			{
				System.Array.Resize(ref styles, images.Length);
			}
			
			if (labels.Length != images.Length)
			{
				System.Array.Resize(ref labels, images.Length);
			}
			
			if (sizes.Length != images.Length)
			{
				System.Array.Resize<Vector2>(ref sizes, images.Length);
			}
			
			if (scaleModes.Length != images.Length)
			{
				System.Array.Resize<iGUIImageScaleMode>(ref scaleModes, images.Length);
			}
			
			scaleModes[scaleModes.Length - 1] = scaleMode;
			
			setInitialSizes();
			
			for (int i = 0, len = styles.Length; i < len; i++)
			{
				if (styles[i] == null)
				{
					styles[i] = new GUIStyle();
				}
				
				styles[i].normal.background = images[i];
				iGUIRoot.applyImageScaleMode(styles[i], sizes[i], rect, scaleModes[i]);
			}
			
			// refreshStyle is re-run so the play-mode imageCount and styles include the new image.
			refreshStyle();
		}
	}
}
