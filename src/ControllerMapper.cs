using System.Collections.Generic;

/// <summary>
/// The shape of a saved controller mapping, as exported to JSON; a map names the controller it is for.
/// </summary>
public static class ControllerMapper {

	public class JsonExportMap {
		public string name;
		public List<JsonExportButton> buttons = new List<JsonExportButton>();
	}

	public class JsonExportButton {
		public string name;
		public List<int> buttonIds = new List<int>();
		public List<JsonExportAxis> axisIds = new List<JsonExportAxis>();
	}

	public class JsonExportAxis {
		public int id;
		public bool inverted;
	}
}
