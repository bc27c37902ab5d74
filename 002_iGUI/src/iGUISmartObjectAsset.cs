using UnityEngine;

namespace iGUI{
	public class iGUISmartObjectAsset : ScriptableObject {
		#if UNITY_IPHONE
		#pragma warning disable 0414
		#endif
		
		[HideInInspector]
		public string json ;// Game may generate a SO that user can not see its source, this field is used for this.
		
		// By Serializing JSON you ensure that no information will be missing.
		
		[HideInInspector] 
		public byte[] icon ;// image of object
		public bool generateSeparateCodeFile = true;
		
		[HideInInspector]
		public Texture2D preview = null;
		
		[HideInInspector]
		public Texture2D toolboxIcon = null;
	}
}
