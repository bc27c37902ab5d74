using UnityEngine;

namespace iGUI
{	
	/// <summary>
	/// Represents iGUI loading indicator element.
	/// </summary>
	public class iGUILoadingIndicator : iGUIElement
	{
		/// <summary>
		/// The type of the loader.
		/// </summary>
		public iGUILoadingType type;
		
		/// <summary>
		/// Reference to the Loading indicator image.
		/// </summary>
		public Texture2D image;
				
		/// <summary>
		/// How the image will be scaled.
		/// </summary>
		public ScaleMode scaleMode = ScaleMode.ScaleToFit;
		
		/// <summary>
		/// Whether or not image has alpha.
		/// </summary>
		public bool alpha = true;
		
		/// <summary>
		/// If not set, image will stretch to fill the provided screen rect.
		/// </summary>
		public float aspectRatio = 0;
		
		/// <summary>
		/// The rotate direction of the loading indicator.
		/// </summary>
		public iGUIRotateDirection rotateDirection = iGUIRotateDirection.CounterClockWise;
		
		/// <summary>
		/// To stop loading indicator from rotating, just set this to 0.
		/// </summary>
		public float rotationSpeed = 1;
		
		/// <summary>
		/// This should be 0 for a smooth loader and greater than 0 for a stepped one.
		/// </summary>
		public int rotationSteps = 0;
		
		/// <summary>
		/// What should be the font size of the Label Text, relative to the participant's height.
		/// </summary>
		public float dynamicFontSize = 0;
		
		/// <summary>
		/// The angle of the indicator.
		/// </summary>
		protected float indicatorRotation = 0;
		
		/// <summary>
		/// Style for the label.
		/// </summary>
		public GUIStyle labelStyle;
		
		/// <summary>
		/// Is the LoadingIndicator rotating?
		/// </summary>
		protected bool isRotate;
		
		/// <summary>
		/// Is the LoadingIndicator stepped?
		/// </summary>
		protected bool isStepped;
		
		/// <summary>
		/// The step timer.
		/// </summary>
		protected float stepTimer;
		
		/// <summary>
		/// Rectangle of the image.
		/// </summary>
		protected Rect imageRect;
		
		/// <summary>
		/// Constructor for serialization purpose
		/// </summary>
		public iGUILoadingIndicator() { }
		
		public override void onCreate()
		{
			labelStyle = getCopyStyle("label");
			label.text = "Loading ...";
			
			backgroundColor = Color.black;
			labelStyle.normal.textColor = Color.black;
		}
		
		/// <summary>
		/// The built-in types overwrite rotationSteps, the image, and the sign of aspectRatio. Only
		/// the Custom type keeps inspector values.
		/// </summary>
		public override void refreshStyle ()
		{	
			if (type == iGUILoadingType.Smooth)
			{
				rotationSteps = 0;
				image = Resources.Load("loadingSmooth", typeof (Texture2D)) as Texture2D;
			}
			else if (type == iGUILoadingType.Stepped)
			{
				rotationSteps = 18;
				image = Resources.Load("loadingStepped", typeof (Texture2D)) as Texture2D;
			}
			
			if (type != iGUILoadingType.Custom)
			{
				if (rotateDirection == iGUIRotateDirection.ClockWise)
				{
					aspectRatio = -1;
				}
				else
				{
					aspectRatio = 1f;
				}
			}
			
			isStepped = (rotationSteps > 0);
		
			generateLabelStyle();
			
			setDynamicFontSize(dynamicFontSize);
		}
		
		/// <summary>
		/// Sets the dynamic font size of label.
		/// </summary>
		/// <param name='fontSize'>
		/// Font size.
		/// </param>
		public void setDynamicFontSize(float fontSize)
		{
			dynamicFontSize = fontSize;
			
			if (iGUIRoot.instance.dynamicFontResizing)
			{
				// rect.height must already be computed, which is why refreshRect calls this again.
				labelStyle.fontSize = Mathf.RoundToInt(rect.height * fontSize);
			}
			else if (iGUIRoot.isTouchDevice)
			{
				labelStyle.fontSize = 0;
			}
		}
		
		public override void refreshRect()
		{
			base.refreshRect();
			
			setDynamicFontSize(dynamicFontSize);
		}
		
		/// <summary>
		/// Generates the label style.
		/// </summary>
		protected virtual void generateLabelStyle()
		{
			labelStyle.alignment = TextAnchor.UpperCenter;
			labelStyle.clipping = TextClipping.Overflow;
			
			// The padding pushes the text down by the element's own height, so the label sits
			// below the image.
			float fixedHeight = inputValueToRectValue(containerRect.height, positionAndSize.height);			
			labelStyle.padding.top = Mathf.RoundToInt(fixedHeight);
		}
		
		internal override void draw()
		{	
			beforeDraw();
			
			isRotate = Application.isPlaying && !Mathf.Approximately (rotationSpeed, 0);
			if (image != null)
			{
				//Rotating matrix
				if (isRotate&& e.type == EventType.Repaint)
				{
			
					if (isStepped)
					{
						if (Time.realtimeSinceStartup > stepTimer)
						{
							if (rotateDirection == iGUIRotateDirection.CounterClockWise)
							{
								// Integer division: 360 / 18 gives 20 degrees per step. Step
								// counts that do not divide 360 are truncated.
								indicatorRotation -= 360 / rotationSteps;
								// Each full turn takes 1/rotationSpeed seconds. For example, with
								// 18 steps at speed 1, each step lasts about 0.056 seconds.
								stepTimer = Time.realtimeSinceStartup + 1F/(rotationSpeed * rotationSteps);
							}
							else
							{
								indicatorRotation += 360 / rotationSteps;
								
								stepTimer = Time.realtimeSinceStartup + 1F/(rotationSpeed * rotationSteps);
							}
						}
					}
					else
					{
						if (rotateDirection == iGUIRotateDirection.CounterClockWise)
						{
							// rotationSpeed is in turns per second: a speed of 1 at a 0.02 s delta
							// gives 7.2 degrees.
							indicatorRotation -= rotationSpeed * 360f * iGUIRoot.deltaTime;
						}
						else
						{
							indicatorRotation += rotationSpeed * 360f * iGUIRoot.deltaTime;
						}
					}
		
					// Kept within ±360 so the float does not lose precision over long runs.
					indicatorRotation %= 360;
					GUIUtility.RotateAroundPivot(indicatorRotation, center);
				}
				
				//Drawing Image
				if (image != null)
				{
					Color backgroundColorLocalized = backgroundColor;
					backgroundColorLocalized.a = GUI.color.a;
					GUI.color = backgroundColorLocalized;
					GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio);
					GUI.color = newColor;
				}
				
				//Restoring matrix.
				if (isRotate && e.type == EventType.Repaint)
				{
					GUIUtility.RotateAroundPivot(-indicatorRotation, center);
				}
			}
			
			GUI.Label(rect, label, labelStyle);
			
			base.draw();
		}
	};
}
