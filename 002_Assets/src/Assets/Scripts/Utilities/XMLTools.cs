using System.Xml;

// Attribute reads that fall back when the attribute is missing.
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

	// The attribute's value; an empty string when it is missing.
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
