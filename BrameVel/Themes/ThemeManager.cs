/*
 * Switches the app theme at runtime by clearing the current resources and merging in the type
 * named themeName from this assembly's Themes namespace; failures are tracked in App Center
 * instead of thrown.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Reflection;
using Xamarin.Forms;

namespace BrameVel.Themes
{
	public class ThemeManager
	{
		public static void ChangeTheme(string themeName)
		{
			try
			{
				Application.Current.Resources.Clear();
				Application.Current.Resources.MergedDictionaries.Clear();
				// Theme name Dark resolves to the assembly name followed by .Themes.Dark; an
				// unknown name makes Type.GetType return null.
				Type type = Type.GetType(typeof(ThemeManager).GetTypeInfo().Assembly.GetName().Name + ".Themes." + themeName);
				Application.Current.Resources.MergedWith = type;
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}
	}
}
