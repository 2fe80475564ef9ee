/*
 * Reads XML attributes: a missing attribute yields an empty string, and an absent or non-integer
 * value yields the caller's default.
 */
using System.Xml;

public static class XMLTools
{
	public static int GetAttributeInt(XmlNode node, string attribute, int defaultValue)
	{
		int value;
		if (int.TryParse(GetAttributeString(node, attribute), out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static string GetAttributeString(XmlNode node, string attribute)
	{
		XmlAttribute attr = node.Attributes[attribute];
		if (attr == null)
		{
			return string.Empty;
		}
		return attr.Value;
	}
}
