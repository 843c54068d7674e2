/*
 * Holds the application's colour themes. ApplicationThemeColors keeps twenty colour strings behind
 * C0 to C19, a process-wide Current theme and a static OnThemeChanged delegate, and each subclass
 * fills the fields with one fixed palette. Assigning Current compares themes by colour value; on a
 * real change from an earlier theme it invokes OnThemeChanged with the old and new themes, which
 * is where the style classes' Default caches reset. GetAvailableThemeColors builds a fresh
 * name-to-theme map from which one can be picked and assigned.
 */
using System;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// Carries both sides of a theme switch to OnThemeChanged handlers. Current may be null when
	/// Current was set to null.
	/// </summary>
	public class ThemeColorsChangedEventArgs : EventArgs
	{
		ApplicationThemeColors previous;
		ApplicationThemeColors current;

		public ApplicationThemeColors Previous 
		{
			get { return previous; }
			set { previous = value; }
		}

		public ApplicationThemeColors Current
		{
			get { return current; }
			set { current = value; }
		}

		public ThemeColorsChangedEventArgs(ApplicationThemeColors previous, ApplicationThemeColors current)
		{
			this.current = current;
			this.previous = previous;
		}
	}

	public class ApplicationThemeColors
	{
		/// <summary>
		/// This is a plain delegate field, not an event, so an assignment with = would replace the
		/// handlers the style classes add with +=.
		/// </summary>
		public static EventHandler<ThemeColorsChangedEventArgs> OnThemeChanged;

		/// <summary>
		/// Stays null until the getter first runs or Current is first set.
		/// </summary>
		static ApplicationThemeColors current;
		public static ApplicationThemeColors Current
		{ 
			get 
			{
				// Before any assignment, the first read creates a ThemeColorsT8 instance and keeps
				// it.
				if (current == null)
				{
					current = new ThemeColorsT8();
				}

				return current; 
			} 
			set 
			{ 
				// Reads the field, not the property, so setting Current before any read sees null
				// here and raises no notification.
				ApplicationThemeColors previous = current;

				// The overloaded != compares colour values. A different instance with the same C1
				// to C19 is ignored and the old instance stays current. Setting null after a theme
				// notifies handlers with a null current, and the next read falls back to a new
				// ThemeColorsT8.
				if (current != value)
				{
					current = value;
					
					if (previous != null)
					{
						NotifyThemeChanged(previous, current);
					}
				}
			}
		}

		public static Dictionary<string, ApplicationThemeColors> GetAvailableThemeColors()
		{
			// Each call creates new instances, so changing one entry's colours does not touch
			// Current or other callers' maps. Add throws on a duplicate key; the map holds twelve
			// entries.
			Dictionary<string, ApplicationThemeColors> themeColors = new Dictionary<string, ApplicationThemeColors>();

			themeColors.Add("Light", new ThemeColorsLight());
			themeColors.Add("Blue", new ThemeColorsBlue());
			themeColors.Add("Hunter", new ThemeColorsHunter());
			themeColors.Add("Theme 1", new ThemeColorsT1());
			themeColors.Add("Theme 2", new ThemeColorsT2());
			themeColors.Add("Theme 3", new ThemeColorsT3());
			themeColors.Add("Theme 4", new ThemeColorsT4());
			themeColors.Add("Theme 5", new ThemeColorsT5());
			themeColors.Add("Theme 6", new ThemeColorsT6());
			themeColors.Add("Theme 7", new ThemeColorsT7());
			themeColors.Add("Theme 8", new ThemeColorsT8());

			// Keys are display names; callers pick an entry and assign its value to Current.
			themeColors.Add("AlraTec", new ThemeColorsAlraTec());

			return themeColors;
		}

		private static void NotifyThemeChanged (ApplicationThemeColors p, ApplicationThemeColors c)
		{
			if(OnThemeChanged != null)
			{
				// The sender is the new theme, the same object as the args' Current.
				OnThemeChanged(current, new ThemeColorsChangedEventArgs(p, c));
			}
		}

		/// <summary>
		/// Foreground Main - A
		/// </summary>
		protected string c0;
		
		/// <summary>
		/// Primary - B
		/// </summary>
		protected string c1;
		
		/// <summary>
		/// Accent 1 - C
		/// </summary>
		protected string c2; 
		
		/// <summary>
		/// Accent 2 - D
		/// </summary>
		protected string c3; 
		
		/// <summary>
		/// Accent 3 - E
		/// </summary>
		protected string c4;
		
		/// <summary>
		/// Secondary - H
		/// </summary>
		protected string c5;
		
		
        /// <summary>
        /// Accent 4 - F
        /// </summary>
        protected string c6;
		
		/// <summary>
		/// Accent 5 - I
		/// </summary>
		protected string c7; 
		
		/// <summary>
		/// Foreground Secondary
		/// </summary>
		protected string c8; // Foreground Secondary
		
		/// <summary>
		/// J - Background Main
		/// </summary>
		protected string c9;
		
		/// <summary>
		/// G - Background Alternate 12
		/// </summary>
		protected string c10;

		/// <summary>
		/// Background Alternate 1
		/// </summary>
		protected string c11;

		/// <summary>
		/// Background Main Darken
		/// </summary>
		protected string c12;

		/// <summary>
		/// Background Main Darken 1
		/// </summary>
		protected string c13;

		/// <summary>
		/// Background Secondary Darken
		/// </summary>
		protected string c14;

		/// <summary>
		/// Foreground Main Darken
		/// </summary>
		protected string c15;

		/// <summary>
		/// Foreground Secondary Darken
		/// </summary>
		protected string c16;

		/// <summary>
		/// Background Secondary Darken 1
		/// </summary>
		protected string c17;

		/// <summary>
		/// Accent6
		/// </summary>
		protected string c18;

		/// <summary>
		/// Foreground Secondary Darken 1
		/// </summary>
		protected string c19;
		
        /// <summary>
        /// Foreground Main 0%
        /// </summary>
        public string C0
		{
			get { return c0; }
			set { c0 = value; }
		}
		
        /// <summary>
        /// Primary - B
        /// </summary>
        public virtual string C1
		{
			get { return c1; }
			set { c1 = value; }
		}
		
        /// <summary>
        /// Accent 1 - C
        /// </summary>
        public virtual string C2
		{
			get { return c2; }
			set { c2 = value; }
		}
		
		/// <summary>
		/// AccentColor 2 - D
		/// </summary>
		public virtual string C3
		{
			get { return c3; }
			set { c3 = value; }
		}

		/// <summary>
		/// AccentColor 3 - E
		/// </summary>
		public virtual string C4
		{
			get { return c4; }
			set { c4 = value; }
		}

		/// <summary>
		/// C1 to C7 are virtual, and Equals and GetHashCode read through the properties, so a
		/// subclass override's value is what counts for equality.
		/// </summary>
		public virtual string C5
		{
			get { return c5; }
			set { c5 = value; }
		}
		
        public virtual string C6
		{
			get { return c6; }
			set { c6 = value; }
		}
		
		public virtual string C7
		{
			get { return c7; }
			set { c7 = value; }
		}

		public string C8
		{
			get { return c8; }
			set { c8 = value; }
		}

		/// <summary>
		/// BackgroundMain - J
		/// </summary>
		public string C9
		{
			get { return c9; }
			set { c9 = value; }
		}

		public string C10
		{
			get { return c10; }
			set { c10 = value; }
		}

		public string C11
		{
			get { return c11; }
			set { c11 = value; }
		}

		public string C12
		{
			get { return c12; }
			set { c12 = value; }
		}

		public string C13
		{
			get { return c13; }
			set { c13 = value; }
		}

		public string C14
		{
			get { return c14; }
			set { c14 = value; }
		}

		public string C15
		{
			get { return c15; }
			set { c15 = value; }
		}

		public string C16
		{
			get { return c16; }
			set { c16 = value; }
		}

		public string C17
		{
			get { return c17; }
			set { c17 = value; }
		}

		public string C18
		{
			get { return c18; }
			set { c18 = value; }
		}

		public string C19
		{
			get { return c19; }
			set { c19 = value; }
		}

		public override bool Equals(object obj)
		{
			if(obj is ApplicationThemeColors)
			{
				ApplicationThemeColors other = obj as ApplicationThemeColors;

				// C0 is left out, so two themes that differ only in C0 are equal, and switching
				// between them raises no change.
				return (this.C1 == other.C1 &&
					this.C2 == other.C2 &&
					this.C3 == other.C3 &&
					this.C4 == other.C4 &&
					this.C5 == other.C5 &&
					this.C6 == other.C6 &&
					this.C7 == other.C7 &&
					this.C8 == other.C8 &&
					this.C9 == other.C9 &&
					this.C10 == other.C10 &&
					this.C11 == other.C11 &&
					this.C12 == other.C12 &&
					this.C13 == other.C13 &&
					this.C14 == other.C14 &&
					this.C15 == other.C15 &&
					this.C16 == other.C16 &&
					this.C17 == other.C17 &&
					this.C18 == other.C18 &&
					this.C19 == other.C19);
			}

			return false;
		}

		public static bool operator == (ApplicationThemeColors a, ApplicationThemeColors b)
		{
			// Covers the case where both are null as well as the same instance.
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}

			// Casting to object keeps these null checks from calling this operator again.
			if (((object) a == null) || ((object) b == null))
			{
				return false;
			}
			
			return a.Equals(b);
		}
		
		public static bool operator != (ApplicationThemeColors a, ApplicationThemeColors b)
		{
			return !(a == b);
		}

		public override int GetHashCode()
		{
			// Built from the colours Equals compares, so equal themes hash alike.
			return string.Join("|", C1, C2, C3, C4, C5, C6, C7, C8, C9, C10, C11, C12, C13, C14, C15, C16, C17, C18, C19).GetHashCode();
		}
	}
	
	/// <summary>
	/// Each theme subclass sets all twenty protected fields in its constructor, so no C property of
	/// a theme shown here is null.
	/// </summary>
	public class ThemeColorsLight : ApplicationThemeColors
	{
		public ThemeColorsLight()
		{
			// c0 has the same value in every theme here, and c10 does too.
			c0 = "#00000000";
			c1 = "#8CC63F";
			c2 = "#F2F2F2";   
			c3 = "#F15A24";  
			c4 = "#29ABE2";  
			c5 = "#58595B";   
			c6 = "#999999";    
			c7 = "#FFFFFF";      
			c8 = "#F2F2F2";    
			c9 = "#999999";  
			c10 = "#FFFFFF";
			c11 = "#F2F2F2";
			c12 = "#58595B";
			c13 = "#666666";
			c14 = "#CCCCCC";
			c15 = "#8CC63F";
			c16 = "#CCCCCC";
			c17 = "#58595B";
			c18 = "#FF1D25";
			c19 = "#9B9B9B";
		}
	}

	/// <summary>
	/// The Blue palette is listed under the key "Blue" in GetAvailableThemeColors.
	/// </summary>
	public class ThemeColorsBlue : ApplicationThemeColors
	{
		public ThemeColorsBlue()
		{
			c0 = "#00000000";
			c1 = "#003755"; 
			c2 = "#718794"; 
			c3 = "#028DD3";
			c4 = "#06B1FC"; 
			c5 = "#58595B"; 
			c6 = "#878787";
			c7 = "#E5E5E5";
			c8 = "#D9DBDB";

			c9 = "#DAE9F9"; 
			c10 = "#FFFFFF";
			c11 = "#718794";
			c12 = "#035072";
			c13 = "#236887";
			c14 = "#BBBBBC";
			c15 = "#003755";
			c16 = "#DAE9F9";
			c17 = "#DAE9F9";
			c18 = "#003755";
			c19 = "#51AECE";
		}
	}
	
	public class ThemeColorsHunter : ApplicationThemeColors
	{
		public ThemeColorsHunter()
		{
			c0 = "#00000000";
			c1 = "#8CC63F";
			c2 = "#006488"; 
			c3 = "#F15A24"; 
			c4 = "#29ABE2";  
			c5 = "#58595B"; 
			c6 = "#999999"; 
			c7 = "#FFFFFF"; 
			c8 = "#F2F2F2"; 

			c9 = "#999999"; 
			c10 = "#FFFFFF"  ;
			c11 = "#F2F2F2";
			c12 = "#58595B";
			c13 = "#666666";
			c14 = "#CCCCCC";
			c15 = "#0EC3F7";
			c16 = "#CCCCCC";
			c17 = "#FFFFFF";
			c18 = "#FF1D25";
			c19 = "#9B9B9B";
		}
	}
	
	public class ThemeColorsT1 : ApplicationThemeColors
	{
		public ThemeColorsT1()
		{
			c0 = "#00000000";
			c1 = "#8CC63F";
			c2 = "#1A1A1A";
			c3 = "#F15A24";  
			c4 = "#29ABE2";  
			c5 = "#FFFFFF";   
			c6 = "#D3D3D3";   
			c7 = "#333333";      
			c8 = "#333333"; 
			
			c9 = "#F7F7F7";  
			c10 = "#FFFFFF";
			c11 = "#1A1A1A";
			c12 = "#FFFFFF";
			c13 = "#E5E5E5";
			c14 = "#F7F7F7";
			c15 = "#8CC63F";
			c16 = "#FFFFFF";
			c17 = "#E5E5E5";
			c18 = "#E25C3D";
			c19 = "#AAAAAA";
		}
	}
	
	public class ThemeColorsT2 : ApplicationThemeColors
	{
		public ThemeColorsT2()
		{
			c0 = "#00000000";
			c1 = "#3D2525";
			c2 = "#BCA794";
			c3 = "#7A5132";
			c4 = "#6B4439";
			c5 = "#42231C";
			c6 = "#8C6B68";
			c7 = "#EBE5D9";
			c8 = "#A38872";
			
			c9 = "#6B5246";
			c10 = "#FFFFFF";
			c11 = "#BCA794";
			c12 = "#42231C";
			c13 = "#51322B";
			c14 = "#CCB4AC";
			c15 = "#5B4739";
			c16 = "#9B8879";
			c17 = "#724544";
			c18 = "#A05624";
			c19 = "#C4C4C4";
		}
	}
	
	public class ThemeColorsT3 : ApplicationThemeColors
	{
		public ThemeColorsT3()
		{
			c0 = "#00000000";
			c1 = "#C1C121";
			c2 = "#5F705C";  
			c3 = "#917E12"; 
			c4 = "#BFAC21"; 
			c5 = "#DCE0D2";
			c6 = "#C3C9B3";
			c7 = "#29382A"; 
			c8 = "#29382A"; 

			c9 = "#F7F4C6"; 
			c10 = "#FFFFFF";
			c11 = "#5F705C";
			c12 = "#BFAC21";
			c13 = "#A89318";
			c14 = "#CAE2AC";
			c15 = "#C1C121";
			c16 = "#CCCBA6";
			c17 = "#CCCA75";
			c18 = "#BC5006";
			c19 = "#C6BA7F";
		}
	}
	
	public class ThemeColorsT4 : ApplicationThemeColors
	{
		public ThemeColorsT4()
		{
			c0 = "#00000000";
			c1 = "#934E03";
			c2 = "#F78B1E"; 
			c3 = "#D86C09"; 
			c4 = "#FF9433"; 
			c5 = "#FFFFFF";
			c6 = "#B2B2B2";
			c7 = "#202940"; 
			c8 = "#202940";
			
			c9 = "#FFFFFF"; 
			c10 = "#FFFFFF";
			c11 = "#F78B1E";
			c12 = "#FFFFFF";
			c13 = "#DDDDDD";
			c14 = "#235468";
			c15 = "#FFFFFF";
			c16 = "#383838";
			c17 = "#58595B";
			c18 = "#F4973B";
			c19 = "#828282";
		}
	}
	
	public class ThemeColorsT5 : ApplicationThemeColors
	{
		public ThemeColorsT5()
		{
			c0 = "#00000000";
			c1 = "#FF9200";
			c2 = "#FFFFFF"; 
			c3 = "#FF2F50"; 
			c4 = "#3FD664"; 
			c5 = "#727272";
			c6 = "#B2B2B2";
			c7 = "#FFFFFF"; 
			c8 = "#FFFFFF";

			c9 = "#0083FF"; 
			c10 = "#FFFFFF"; 
			c11 = "#FFFFFF";
			c12 = "#0083FF";
			c13 = "#00ACDD";
			c14 = "#CCCCCC";
			c15 = "#FFC800";
			c16 = "#0083FF";
			c17 = "#4C60D7";
			c18 = "#FF3A25";
			c19 = "#88C9D8";
		}
	}
	
	public class ThemeColorsT6 : ApplicationThemeColors
	{
		public ThemeColorsT6()
		{
			c0 = "#00000000";
			c1 = "#FCB608";
			c2 = "#560404"; 
			c3 = "#C4200A"; 
			c4 = "#F77D2D"; 
			c5 = "#6D6D6D";
			c6 = "#AFAFAF";
			c7 = "#FFFFFF"; 
			c8 = "#FFFFFF";
			
			c9 = "#FFFFFF"; 
			c10 = "#FFFFFF"; 
			c11 = "#560404";
			c12 = "#6D6D6D";
			c13 = "#AFAFAF";
			c14 = "#CCCCCC";
			c15 = "#FCB608";
			c16 = "#FFFFFF";
			c17 = "#FFFFFF";
			c18 = "#FF1D25";
			c19 = "#B7B7B7";
		}
	}
	
	public class ThemeColorsT7 : ApplicationThemeColors
	{
		public ThemeColorsT7()
		{
			c0 = "#00000000";
			c1 = "#EAA83D";
			c2 = "#C7B299"; 
			c3 = "#C69F75"; 
			c4 = "#318C8C"; 
			c5 = "#7F7F7F";
			c6 = "#AFAFAF";
			c7 = "#FFFFFF"; 
			c8 = "#FFFFFF";

			c9 = "#D3C2B4"; 
			c10 = "#FFFFFF"; 
			c11 = "#396D6E";
			c12 = "#7F7F7F";
			c13 = "#AFAFAF";
			c14 = "#CCCCCC";
			c15 = "#348484";
			c16 = "#FFFFFF";
			c17 = "#FFFFFF";
			c18 = "#CE8B32";
			c19 = "#C1C1C1";
		}
	}
	
	/// <summary>
	/// The Current getter falls back to this theme when none has been set, and it is listed as
	/// "Theme 8".
	/// </summary>
	public class ThemeColorsT8 : ApplicationThemeColors
	{
		public ThemeColorsT8()
		{
			c0 = "#00000000";
			c1 = "#FC7070";
			c2 = "#101D3A"; 
			c3 = "#489AED"; 
			c4 = "#2E5789"; 
			c5 = "#202940";
			c6 = "#AFAFAF";
			c7 = "#FFFFFF"; 
			c8 = "#FFFFFF";
			
			c9 = "#D3D3D3"; 
			c10 = "#FFFFFF"; 
			c11 = "#101D3A";
			c12 = "#202940";
			c13 = "#AFAFAF";
			c14 = "#CCCCCC";
			c15 = "#FC7070";
			c16 = "#D3D3D3";
			c17 = "#FFFFFF";
			c18 = "#BF0404";
			c19 = "#C6C6C6";
		}
	}

	/// <summary>
	/// The last theme added to GetAvailableThemeColors; it is only used when picked from that map.
	/// </summary>
	public class ThemeColorsAlraTec : ApplicationThemeColors
	{
		public ThemeColorsAlraTec()
		{
			c0 = "#00000000";
			c1 = "#29ABE2";
			c2 = "#003358"; 
			c3 = "#FFCE00"; 
			c4 = "#0674B7"; 
			c5 = "#58595B";
			c6 = "#999999";
			c7 = "#FFFFFF";
			c8 = "#F2F2F2";
			
			c9 = "#999999"; 
			c10 = "#FFFFFF"; 
			c11 = "#003358";
			c12 = "#58595B";
			c13 = "#666666";
			c14 = "#CCCCCC";
			c15 = "#FFCE00";
			c16 = "#CCCCCC";
			c17 = "#CCCCCC";
			c18 = "#CC3333";
			c19 = "#B7B7B7";
		}
	}
}
