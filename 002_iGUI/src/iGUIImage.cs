/*
 * Draws an image element that switches to a hover texture under the mouse and turns mouse releases
 * or touch taps into Click and DoubleClick events. Each event is raised in three steps in order:
 * the named event through executeEvent, then the callback set in code, then the configured action
 * list. On desktop a double click is found by timing two releases against clickBetweenTime; on
 * touch the touch's tap count decides. When not playing, only the image and label are drawn and no
 * input is handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace iGUI
{
	public class iGUIImage : iGUIElement {
		
		public Texture image;
		public Texture hoverImage;
		public ScaleMode scaleMode;
		public bool alpha = true;
		public float aspectRatio = 0f;
		
		public iGUIAction[] onClick = new iGUIAction[0];
		public iGUIAction[] onDoubleClick = new iGUIAction[0];
		
		[NonSerialized][HideInInspector] public iGUIEventCallback clickCallback = null;
		[NonSerialized][HideInInspector] public iGUIEventCallback doubleClickCallback = null;

		public bool fireClickEventOnDoubleClick = true;
		
		/// <summary>
		/// Starting at -10 puts the first release far more than clickBetweenTime after it, so it
		/// counts as a single click. Resetting it to -10 after a double click makes a third quick
		/// release a new single click.
		/// </summary>
		private float lastClickTime = -10f;
		private float clickBetweenTime = 0.3f;
		
		public iGUIImage() {
		}

		public override void onCreate () {
			// Change default size if position and size are default
			if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f)
				&& Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f)) {
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
			// In the editor an empty image gets a placeholder texture, and the label text is
			// cleared so only the texture shows.
			if (!Application.isPlaying && image == null) {
				image = iGUIRoot.getTexture("iGUILogoTransparent");
				label.text = "";
			}
		}
		
		public override List<string> getEventNames() {
			// The base call runs first, so these names are added after whatever it puts in
			// eventNames.
			base.getEventNames();
			eventNames.Add("DoubleClick");
			eventNames.Add("Click");
			return eventNames;
		}
		
		protected override void afterInit() {
			initActions(onClick);
			initActions(onDoubleClick);
		}
		
		internal override void draw() {
			beforeDraw();
			// The background color tints the texture but keeps the current GUI alpha, so fading of
			// the enclosing GUI still applies.
			Color color = backgroundColor;
			color.a = GUI.color.a;
			GUI.color = color;
			if (Application.isPlaying) {
				if (isMouseOver) {
					if (hoverImage != null) {
						GUI.DrawTexture(rect, hoverImage, scaleMode, alpha, aspectRatio);
					} else if (image != null) {
						GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio);
					}
				} else {
					if (image != null) {
						GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio); 
					}
				}
				// A release or tap is taken once, on its mouse-up event; on touch, where isMouseOver
				// is not updated, the tap is tested against the image's rect.
				if (e.type == EventType.MouseUp && (!iGUIRoot.hasTouch || rect.Contains(e.mousePosition))) {
					// A tap count of 2 raises DoubleClick, preceded by Click when
					// fireClickEventOnDoubleClick is set; any other tap raises Click only if the
					// root reports a tap.
					if ( iGUIRoot.hasTouch ) {
						if (iGUIRoot.touch.tapCount == 2) {
							if (fireClickEventOnDoubleClick) {
								executeEvent("Click");
								if (clickCallback != null) {
									clickCallback(this);
								}
								executeActions(onClick);
							}
							executeEvent("DoubleClick");
							if (doubleClickCallback != null) {
								doubleClickCallback(this);
							}
							executeActions(onDoubleClick);
						} else if (iGUIRoot.isTapped) {
							executeEvent("Click");
							if (clickCallback != null) {
								clickCallback(this);
							}
							executeActions(onClick);
						}
					} else {
						if (isMouseOver) {
							// Example: releases at 5.0 s and 5.2 s. The first gives 5.0 - (-10) =
							// 15 > 0.3, so Click fires and lastClickTime becomes 5.0. The second
							// gives 0.2, so it takes the double-click branch: Click fires again
							// when the flag is set, then DoubleClick.
							if (Time.realtimeSinceStartup - lastClickTime > clickBetweenTime) {
								executeEvent("Click");
								if (clickCallback != null) {
									clickCallback(this);
								}
								executeActions(onClick);
								lastClickTime = Time.realtimeSinceStartup;
							} else {
								lastClickTime = -10f;
								if (fireClickEventOnDoubleClick) {
									executeEvent("Click");
									if (clickCallback != null) {
										clickCallback(this);
									}
									executeActions(onClick);
								}
								executeEvent("DoubleClick");
								if (doubleClickCallback != null) {
									doubleClickCallback(this);
								}
								executeActions(onDoubleClick);
							}
						}
					}
				}
			} else {
				if (image != null) {
					GUI.DrawTexture(rect, image, scaleMode, alpha, aspectRatio); 
				}
			}
			// The label is drawn after the texture so its text sits on top.
			GUI.Label(rect, label);
			base.draw();
		}
		
	}
}
