// Stands in for Microsoft.VisualBasic (Interaction.MsgBox, Interaction.GetObject, MsgBoxStyle, MsgBoxResult):
// Debian's Mono has no Microsoft.VisualBasic assembly.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
	/// <summary>Buttons, icon, default button and options of a MsgBox; the values of MessageBoxButtons,
	/// MessageBoxIcon, MessageBoxDefaultButton and MessageBoxOptions, packed in one number.</summary>
	[Flags]
	public enum MsgBoxStyle
	{
		OkOnly = 0,
		OkCancel = 1,
		AbortRetryIgnore = 2,
		YesNoCancel = 3,
		YesNo = 4,
		RetryCancel = 5,
		Critical = 16,
		Question = 32,
		Exclamation = 48,
		Information = 64,
		DefaultButton1 = 0,
		DefaultButton2 = 256,
		DefaultButton3 = 512,
		ApplicationModal = 0,
		SystemModal = 4096,
		MsgBoxRight = 524288,
		MsgBoxRtlReading = 1048576
	}

	/// <summary>The button a MsgBox was closed with; the values of DialogResult.</summary>
	public enum MsgBoxResult
	{
		Ok = 1,
		Cancel = 2,
		Abort = 3,
		Retry = 4,
		Ignore = 5,
		Yes = 6,
		No = 7
	}

	public sealed class Interaction
	{
		private Interaction()
		{
		}

		/// <summary>Shows a message box; the style's low bits pick the buttons, the next the icon and the default button.</summary>
		public static MsgBoxResult MsgBox(object Prompt, MsgBoxStyle Buttons = MsgBoxStyle.OkOnly, object Title = null)
		{
			string text = Prompt == null ? string.Empty : Prompt.ToString();
			string caption = Title == null ? Interaction.GetApplicationTitle() : Title.ToString();
			int style = (int)Buttons;
			MessageBoxButtons buttons = (MessageBoxButtons)(style & 0x0F);
			MessageBoxIcon icon = (MessageBoxIcon)(style & 0xF0);
			MessageBoxDefaultButton defaultButton = (MessageBoxDefaultButton)(style & 0xF00);
			MessageBoxOptions options = (MessageBoxOptions)(style & (int)(MsgBoxStyle.MsgBoxRight | MsgBoxStyle.MsgBoxRtlReading));
			return (MsgBoxResult)MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
		}

		/// <summary>Returns the object of a COM class: here a new one of the public type, in a loaded assembly, whose ProgId is Class
		/// (PathName, a file for the object to open, is not used); none found throws as VB does for a class not registered.</summary>
		public static object GetObject(string PathName = null, string Class = null)
		{
			Type type = string.IsNullOrEmpty(Class) ? null : Interaction.FindProgIdType(Class);
			if (type == null)
			{
				throw new Exception("Cannot create ActiveX component.");
			}
			return Activator.CreateInstance(type);
		}

		private static Type FindProgIdType(string progId)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					foreach (Type type in assembly.GetExportedTypes())
					{
						ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
						if (attribute != null && string.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase))
						{
							return type;
						}
					}
				}
				catch (Exception)
				{
					// a dynamic assembly, or one whose types or attributes do not load: it holds no class to create
				}
			}
			return null;
		}

		private static string GetApplicationTitle()
		{
			Assembly entry = Assembly.GetEntryAssembly();
			return entry == null ? string.Empty : entry.GetName().Name;
		}
	}
}
