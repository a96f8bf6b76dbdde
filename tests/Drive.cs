using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zenvomex;

// The editor keeps its state in statics, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the editor as a user would: menus, modal dialogs, mouse events on the map view.
/// </summary>
static class Drive
{
	public static CEditor Editor(bool withMap)
	{
		CEditor editor = new CEditor();
		editor.Show();
		if (withMap)
		{
			Answer<TextEntryBox>(() => Menu(editor, "&File", "&Load Map..."), box => Click(box, "OK"));
		}
		return editor;
	}

	public static void Menu(CEditor editor, string top, string item)
	{
		foreach (MenuItem m in editor.Menu.MenuItems)
			foreach (MenuItem i in m.MenuItems)
				if (m.Text == top && i.Text == item)
				{
					i.PerformClick();
					return;
				}
		throw new ArgumentException(top + " > " + item);
	}

	/// <summary>
	/// Runs open, and acts on the dialog of type T that it shows. A dialog that the act leaves
	/// open is closed a second later, so that a test fails rather than hangs.
	/// </summary>
	public static void Answer<T>(Action open, Action<T> act) where T : Form
	{
		Timer timer = new Timer();
		Form answered = null;
		bool acted = false;
		int wait = 0;
		timer.Interval = 50;
		timer.Tick += delegate
		{
			if (answered != null)
			{
				if (acted && answered.Visible && ++wait == 20) answered.Close();
				return;
			}
			foreach (Form f in Application.OpenForms)
			{
				if (f is T && f.Visible)
				{
					answered = f;
					act((T)f);
					acted = true;
					return;
				}
			}
		};
		timer.Start();
		open();
		timer.Stop();
		timer.Dispose();
	}

	public static T Get<T>(object o, string field)
	{
		return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	public static void Click(Form form, string button)
	{
		Get<Button>(form, button).PerformClick();
	}

	public static void Raise(Control c, string what, EventArgs e)
	{
		typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
	}

	public static UserControl1 View(CEditor editor)
	{
		return Get<UserControl1>(editor, "mMapView");
	}

	/// <summary>
	/// A mouse event on the map view at a map position, scaled to the view as the view does.
	/// </summary>
	public static void Mouse(CEditor editor, string what, MouseButtons button, int mapX, int mapY)
	{
		UserControl1 view = View(editor);
		float scale = Get<float>(view, "mScale");
		Raise(view, "Mouse" + what, new MouseEventArgs(button, 1, (int)Math.Round(mapX * scale), (int)Math.Round(mapY * scale), 0));
	}

	public static void Click(CEditor editor, MouseButtons button, int mapX, int mapY)
	{
		Mouse(editor, "Down", button, mapX, mapY);
		Mouse(editor, "Up", button, mapX, mapY);
	}
}
