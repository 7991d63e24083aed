/*
 * Keeps screen sizes in landscape terms: once either getter sees width exceed height, every later
 * portrait reading returns the two sides swapped.
 */
using UnityEngine;

public class MUI_Screen {

	protected static bool wasLandscape;
    	
    public static int width {
        get {
			if( Screen.width > Screen.height )
				wasLandscape = true;
		
			// wasLandscape is static and never cleared, so one landscape reading affects both
			// getters from then on.
			if( Screen.height > Screen.width && wasLandscape ) {
				Debug.Log( "MUI_Screen - width returns height");
                return Screen.height;
            }
			
            return Screen.width;
        }
    }
    
    public static int height {
        get {
			if( Screen.width > Screen.height )
				wasLandscape = true;
			
			if( Screen.height > Screen.width && wasLandscape ) {
				Debug.Log( "MUI_Screen - height returns width");
                return Screen.width;
            }
			
            return Screen.height;
        }
    }
}
