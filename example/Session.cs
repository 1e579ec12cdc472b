// The player's screen and finger: one command a line.
//   wait <seconds>                    runs frames for that long (30 a second)
//   <Component>.<Method> [args]       calls that public method on the active component, as the
//                                     button wired to it would; <Component>@<object>.<Method> picks
//                                     the component on the object of that name, <Component>#<n>.<Method>
//                                     the n-th of them on screen; when the component's object holds
//                                     one button (a card) that is not interactable, the tap does
//                                     nothing and says so, as Unity's Button ignores it
//   type <Component>.<field> <text>   types the text into that InputField of the active component
//   show                              prints the scene's name and the texts on screen
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Session
{
	readonly TextWriter output;

	public Session(TextWriter output)
	{
		this.output = output;
	}

	public void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		output.WriteLine("> " + line);
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		try
		{
			if (words[0] == "wait")
				Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
			else if (words[0] == "show")
				Show();
			else if (words[0] == "type")
				Type(rest);
			else
				Call(words[0], rest);
		}
		catch (Exception e)
		{
			output.WriteLine("  " + (e is TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	/// <summary>The active component whose class has that name ("Type", "Type@objectName" or "Type#n").</summary>
	public static Component Find(string typeName)
	{
		string objectName = null;
		int index = 1;
		int at = typeName.IndexOf('@'), hash = typeName.IndexOf('#');
		if (at >= 0)
		{
			objectName = typeName.Substring(at + 1);
			typeName = typeName.Substring(0, at);
		}
		else if (hash >= 0)
		{
			index = int.Parse(typeName.Substring(hash + 1));
			typeName = typeName.Substring(0, hash);
		}
		Type type = AppDomain.CurrentDomain.GetAssemblies()
			.Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
		if (type == null)
			throw new ArgumentException("there is no " + typeName);
		Component found = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
			.Where(c => objectName == null || c.name == objectName).Skip(index - 1).FirstOrDefault();
		if (found == null)
			throw new ArgumentException("no " + typeName + " on screen");
		return found;
	}

	void Call(string target, string args)
	{
		int dot = target.LastIndexOf('.');
		Component component = Find(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		string[] values = args.Length == 0 ? new string[0] : args.Split(' ');
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= values.Length && m.GetParameters().Length >= values.Length);
		if (method == null)
			throw new ArgumentException("no " + target + " taking " + values.Length + " arguments");
		Button[] buttons = component.GetComponentsInChildren<Button>();
		if (buttons.Length == 1 && !buttons[0].interactable)
			throw new ArgumentException(target.Substring(0, dot) + "'s button is not interactable");
		ParameterInfo[] parameters = method.GetParameters();
		object[] arguments = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
			arguments[i] = i < values.Length ? Convert(values[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
		method.Invoke(component, arguments);
	}

	static object Convert(string value, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, value);
		return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	void Type(string args)
	{
		string[] words = args.Split(new[] { ' ' }, 2);
		int dot = words[0].LastIndexOf('.');
		Component component = Find(words[0].Substring(0, dot));
		FieldInfo field = component.GetType().GetField(words[0].Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		InputField input = field == null ? null : field.GetValue(component) as InputField;
		if (input == null)
			throw new ArgumentException("no input field " + words[0]);
		input.text = words.Length > 1 ? words[1] : "";
	}

	/// <summary>The texts of the active screen, in the order of the hierarchy.</summary>
	public static List<string> Texts()
	{
		List<string> texts = new List<string>();
		foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
			foreach (Text text in root.GetComponentsInChildren<Text>())
				if (text.enabled && !string.IsNullOrEmpty(text.text))
					texts.Add(text.name + ": " + text.text);
		return texts;
	}

	void Show()
	{
		output.WriteLine("  [" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]");
		foreach (string text in Texts())
			output.WriteLine("  " + text);
	}
}
