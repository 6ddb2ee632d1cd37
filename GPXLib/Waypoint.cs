/*
 * Models one geocache waypoint on top of its WGS84 position and writes it out as GPX XML. Text
 * setters replace tabs with spaces and scan the new text for the word "nano", adding a "(Nano)"
 * tag to the container when found. Names encode special cases: a "nogo" name with a number marks a
 * no-go point with a radius, and it is then left out of tours and cache checks. Export picks the
 * working, first-overridden or parking position by output type. WpTypeComparer orders waypoints by
 * type, then by rating, terrain, difficulty, distance and name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Globalization = System.Globalization;

namespace ch.taldevik.GPXLib {
	public class Waypoint : WGS84Coordinate, IComparable {
		private string name;
		private string smartName;
		private string urlname;
		private string description;
		private string placedBy;
		private WAYPOINT_TYPE waypointType;
		private double difficulty;
		private double terrain;
		private string container;
		private double elevation;
		private double kms;
		private string shortDesc;
		private string longDesc;
		private string hint;
		private string userData1;
		private string userData2;
		private string userData3;
		private string userData4;
		private string userNotes;
		private bool available;
		private bool archived;
		private bool found;
		private bool inTour;
		private double gcvAverageVote;
		private int gcvVoteCount;
		/// <summary>
		/// Signed attribute numbers: a positive value means the attribute is present, a negative
		/// value means it is explicitly absent (see SetAttribute).
		/// </summary>
		private readonly ISet<int> attributes;
		private bool userFlag;
		private bool tour1;
		private bool tour2;
		private bool tour3;
		private bool tour4;
		private bool tour5;
		private string gefundenVon;
		private string meinKommentar;
		private string ortschaft;
		/// <summary>
		/// When set, UserFlag reads from and writes through to this waypoint.
		/// </summary>
		private Waypoint parent;
		private WGS84Coordinate coordBeforeCorrection;
		/// <summary>
		/// -1 means unnumbered; any other value makes DescWithoutPrefix prepend number + 1.
		/// </summary>
		private int number;
		private bool isTemporary;

		/// <summary>
		/// Custom numeric format: three zero-padded digits followed by a literal space, so 4
		/// formats as "004 ".
		/// </summary>
		public const string numberFormat = "000 ";

		private ICollection<WGS84Coordinate> additionalCoordinates;
		/// <summary>
		/// Captured only on the first OverrideCoordinates call; stays null until then and is used
		/// by CACHE exports.
		/// </summary>
		private WGS84Coordinate originalCoordinates;
		private WGS84Coordinate parkingCoordinates;
		private WGS84Coordinate nearestTrackPoint;

		public Waypoint()
			: this("", 0, 0, "", "", WAYPOINT_TYPE.NONE) {
		}

		public Waypoint(string name, double lat, double lon, double elevation)
			: this(name, lat, lon, "", "", WAYPOINT_TYPE.NONE) {
			this.Elevation = elevation;
		}

		/// <summary>
		/// Fields are assigned directly, so name, urlname and description skip the tab removal and
		/// nano check that the property setters do. Elevation NaN means "none" and suppresses the
		/// ele element. Difficulty and terrain start at 1. smartName and placedBy stay null.
		/// </summary>
		public Waypoint(string name, double lat, double lon, string urlname, string description, WAYPOINT_TYPE waypointType)
			: base(lat, lon) {
			this.name = name;
			this.urlname = urlname;
			this.description = description;
			this.waypointType = waypointType;
			this.difficulty = 1;
			this.elevation = double.NaN;
			this.kms = 0;
			this.terrain = 1;
			this.container = "";
			this.shortDesc = "";
			this.longDesc = "";
			this.hint = "";
			this.userData1 = "";
			this.userData2 = "";
			this.userData3 = "";
			this.userData4 = "";
			this.userNotes = "";
			this.number = -1;

			this.available = true;
			this.found = false;
			this.archived = false;

			this.gcvAverageVote = 0;
			this.gcvVoteCount = 0;

			// A SortedSet, so iteration yields attribute numbers in ascending order and adding a
			// duplicate has no effect.
			this.attributes = new SortedSet<int>();
		}

		/// <summary>
		/// Copies fields directly, skipping setter processing. The attribute set is the same
		/// instance as other's, so SetAttribute on either copy shows in both. Tour flags, inTour,
		/// userFlag, parent, the additional, original, parking and nearest-track coordinates, and
		/// isTemporary are not copied and keep their defaults.
		/// </summary>
		public Waypoint(Waypoint other) {
			this.Lat = other.Lat;
			this.Lon = other.Lon;
			this.name = other.name;
			this.smartName = other.smartName;
			this.urlname = other.urlname;
			this.description = other.description;
			this.placedBy = other.placedBy;
			this.shortDesc = other.shortDesc;
			this.longDesc = other.longDesc;
			this.hint = other.hint;
			this.userData1 = other.userData1;
			this.userData2 = other.userData2;
			this.userData3 = other.userData3;
			this.userData4 = other.userData4;
			this.userNotes = other.userNotes;
			this.waypointType = other.waypointType;
			this.difficulty = other.difficulty;
			this.elevation = other.elevation;
			this.kms = other.kms;
			this.terrain = other.terrain;
			this.container = other.container;
			this.number = other.number;
			this.available = other.available;
			this.found = other.found;
			this.archived = other.archived;
			this.gcvAverageVote = other.gcvAverageVote;
			this.gcvVoteCount = other.gcvVoteCount;
			this.coordBeforeCorrection = other.coordBeforeCorrection;
			this.attributes = other.attributes;
		}

		public WAYPOINT_TYPE WaypointType {
			get {
				return this.waypointType;
			}
			set {
				this.waypointType = value;
			}
		}

		/// <summary>
		/// Checks run in order and the first match wins, so the order matters. "Mega", "Giga" and
		/// "Cache In Trash Out" come before the plain "Event" test, so "Mega-Event Cache" gives
		/// MEGA_EVENT rather than EVENT. Matches are case-sensitive substring tests, plus exact
		/// one-letter codes. Every non-empty string returned by WaypointTypeAsString maps back to
		/// its own type. Unmatched text gives NONE. A null type throws on IndexOf.
		/// </summary>
		public static WAYPOINT_TYPE WaypointTypeFromString(string type) {
			if (type.IndexOf("Physical Stage") != -1 || type.IndexOf("Stages") != -1) {
				return WAYPOINT_TYPE.PHYSICAL_STAGE;
			}
			if (type.IndexOf("Multi") != -1 || type == "M") {
				return WAYPOINT_TYPE.MULTI;
			}
			if (type.IndexOf("Tradi") != -1 || type == "T") {
				return WAYPOINT_TYPE.TRADITIONAL;
			}
			if (type.IndexOf("Unknown") != -1 || type == "U") {
				return WAYPOINT_TYPE.UNKNOWN;
			}
			if (type.IndexOf("Earth") != -1 || type == "R") {
				return WAYPOINT_TYPE.EARTH;
			}
			if (type.IndexOf("Letterbox") != -1 || type == "B") {
				return WAYPOINT_TYPE.LETTERBOX;
			}
			if (type.IndexOf("Webcam") != -1 || type == "W") {
				return WAYPOINT_TYPE.WEBCAM;
			}
			if (type.IndexOf("Wherigo") != -1 || type == "I") {
				return WAYPOINT_TYPE.WHERIGO;
			}
			if (type.IndexOf("Virtual Cache") != -1 || type == "V") {
				return WAYPOINT_TYPE.VIRTUAL_CACHE;
			}
			if (type.IndexOf("Mega") != -1 || type == "Z") {
				return WAYPOINT_TYPE.MEGA_EVENT;
			}
			if (type.IndexOf("Giga") != -1 || type == "J") {
				return WAYPOINT_TYPE.GIGA_EVENT;
			}
			if (type.IndexOf("Cache In Trash Out") != -1 || type == "C") {
				return WAYPOINT_TYPE.CITO;
			}
			if (type.IndexOf("Event") != -1 || type == "E") {
				return WAYPOINT_TYPE.EVENT;
			}
			if (type.IndexOf("Parking") != -1) {
				return WAYPOINT_TYPE.PARKING;
			}
			if (type.IndexOf("Reference") != -1) {
				return WAYPOINT_TYPE.REFERENCE;
			}
			if (type.IndexOf("Virtual Stage") != -1 || type.IndexOf("Question to Answer") != -1) {
				return WAYPOINT_TYPE.VIRTUAL_STAGE;
			}
			if (type.IndexOf("Trailhead") != -1) {
				return WAYPOINT_TYPE.TRAIL;
			}
			if (type.IndexOf("Final") != -1) {
				return WAYPOINT_TYPE.FINAL;
			}
			return WAYPOINT_TYPE.NONE;
		}

		/// <summary>
		/// Null or empty input is returned as is; otherwise each tab becomes a single space.
		/// </summary>
		public string RemoveTabs(string text) {
			if (!string.IsNullOrEmpty(text)) {
				text = text.Replace('\t', ' ');
			}
			return text;
		}
		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public string SmartName {
			get {
				return this.smartName;
			}
			set {
				this.smartName = RemoveTabs(value);
			}
		}
		/// <summary>
		/// Prefers description, then smartName, then name. An empty string counts as missing, the
		/// same as null.
		/// </summary>
		public string SmartNameOrDesc {
			get {
				if (!string.IsNullOrEmpty(description)) {
					return description;
				}
				if (!string.IsNullOrEmpty(smartName)) {
					return smartName;
				}
				return name;
			}
		}
		/// <summary>
		/// Strips a leading 3- or 4-character code and its following space. The first character
		/// must be a letter and the rest letters or digits, and the text must be longer than 4.
		/// Example: "GC1A Old Mill" gives "Old Mill", and "ABC Foo" gives "Foo". When number is not
		/// -1, the number plus one is then prepended, so number 4 gives "005 Old Mill".
		/// </summary>
		public string DescWithoutPrefix {
			get {
				string result = description;
				if (result != null && result.Length > 4 && char.IsLetter(result[0]) && char.IsLetterOrDigit(result[1])
					&& char.IsLetterOrDigit(result[2]))
				{
					if (' ' == result[3]) {
						result = result.Substring(4);
					}
					else if (char.IsLetterOrDigit(result[3]) && ' ' == result[4]) {
						result = result.Substring(5);
					}
				}
				if (number != -1) {
					result = (number + 1).ToString(Waypoint.numberFormat) + result;
				}
				return result;
			}
		}

		public string Urlname {
			get {
				return this.urlname;
			}
			set {
				this.urlname = RemoveTabs(value);
			}
		}

		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = RemoveTabs(value);
			}
		}

		public string PlacedBy {
			get {
				return this.placedBy;
			}
			set {
				this.placedBy = value;
			}
		}

		public string ShortDesc {
			get {
				return this.shortDesc;
			}
			set {
				this.shortDesc = RemoveTabs(value);
				// Setting Container afterwards replaces the whole string, including any " (Nano)"
				// suffix added here.
				this.NanoCheck(this.shortDesc);
			}
		}

		public string ShortShortDesc {
			get {
				if (shortDesc != null) {
					// Takes the text after the "___" marker, skipping the three underscores and
					// one more character. The result is trimmed and one leading and one trailing
					// <br /> or <br/> is removed. Example: "abc___ xyz<br/>" gives "xyz". Without
					// a marker, the full shortDesc is returned.
					int separator = shortDesc.IndexOf("___");
					if (separator != -1) {
						string result = this.shortDesc.Substring(separator + 4).Trim();
						if (result.StartsWith("<br />")) {
							result = result.Substring(6);
						}
						if (result.StartsWith("<br/>")) {
							result = result.Substring(5);
						}
						if (result.EndsWith("<br />")) {
							result = result.Substring(0, result.Length - 6);
						}
						if (result.EndsWith("<br/>")) {
							result = result.Substring(0, result.Length - 5);
						}
						return result;
					}
				}
				return shortDesc;
			}
		}

		public string LongDesc {
			get {
				return this.longDesc;
			}
			set {
				this.longDesc = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string Hint {
			get {
				return this.hint;
			}
			set {
				this.hint = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string UserData1 {
			get {
				return userData1;
			}
			set {
				userData1 = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string UserData2 {
			get {
				return userData2;
			}
			set {
				userData2 = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string UserData3 {
			get {
				return userData3;
			}
			set {
				userData3 = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string UserData4 {
			get {
				return userData4;
			}
			set {
				userData4 = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public string UserNotes {
			get {
				return userNotes;
			}
			set {
				userNotes = RemoveTabs(value);
				this.NanoCheck(value);
			}
		}

		public bool UserFlag {
			get {
				// A child waypoint reports its parent's flag. The setter updates both the parent
				// and the local field, so the local value holds again if the parent is cleared.
				if (parent != null) {
					return this.parent.UserFlag;
				}
				return userFlag;
			}
			set {
				if (parent != null) {
					this.parent.UserFlag = value;
				}
				this.userFlag = value;
			}
		}

		public bool Tour1 {
			get {
				return tour1;
			}
			set {
				this.tour1 = value;
			}
		}

		public bool Tour2 {
			get {
				return tour2;
			}
			set {
				this.tour2 = value;
			}
		}

		public bool Tour3 {
			get {
				return tour3;
			}
			set {
				this.tour3 = value;
			}
		}

		public bool Tour4 {
			get {
				return tour4;
			}
			set {
				this.tour4 = value;
			}
		}

		public bool Tour5 {
			get {
				return tour5;
			}
			set {
				this.tour5 = value;
			}
		}

		public string GefundenVon {
			get {
				// Null is returned as an empty string, so callers never get null from these three
				// properties.
				return gefundenVon ?? "";
			}
			set {
				this.gefundenVon = value;
			}
		}

		public string MeinKommentar {
			get {
				return meinKommentar ?? "";
			}
			set {
				this.meinKommentar = value;
			}
		}

		public string Ortschaft {
			get {
				return ortschaft ?? "";
			}
			set {
				this.ortschaft = value;
			}
		}

		public double Difficulty {
			get {
				return this.difficulty;
			}
			set {
				// Difficulty, terrain and vote are passed through Normalize, so values given on a
				// 10-point scale are brought down (for example, 25 becomes 2.5).
				this.difficulty = Normalize(value);
			}
		}
		public double Elevation {
			get {
				return this.elevation;
			}
			set {
				this.elevation = value;
			}
		}

		public double Kms {
			get {
				return this.kms;
			}
			set {
				this.kms = value;
			}
		}

		public double Terrain {
			get {
				return this.terrain;
			}
			set {
				this.terrain = Normalize(value);
			}
		}

		public string Container {
			get {
				return this.container;
			}
			set {
				this.container = RemoveTabs(value);
			}
		}

		public string ContainerShort {
			get {
				if (Container == null) {
					return "";
				}
				// Takes the first character of the container plus "N" when it is tagged "(Nano)",
				// so "Micro (Nano)" gives "MN". A null or empty container gives "".
				string containerShort = string.IsNullOrEmpty(Container) ? "" : Container.Substring(0, 1);
				if (Container.Contains("(Nano)")) {
					containerShort += "N";
				}
				return containerShort;
			}
		}

		public int Number {
			get {
				return number;
			}
			set {
				this.number = value;
			}
		}

		public bool Archived {
			get {
				return archived;
			}
			set {
				this.archived = value;
			}
		}

		public bool Available {
			get {
				return available;
			}
			set {
				this.available = value;
			}
		}

		public bool Found {
			get {
				return found;
			}
			set {
				this.found = value;
			}
		}

		public bool InTour {
			get {
				// A no-go point never counts as in the tour, whatever the stored flag says.
				return this.inTour && !IsNoGoPoint;
			}
			set {
				this.inTour = value;
			}
		}

		public double GcvAverageVote {
			get {
				return gcvAverageVote;
			}
			set {
				this.gcvAverageVote = Normalize(value);
			}
		}

		public int GcvVoteCount {
			get {
				return gcvVoteCount;
			}
			set {
				this.gcvVoteCount = value;
			}
		}

		public WGS84Coordinate CoordBeforeCorrection {
			get {
				return coordBeforeCorrection;
			}
			set {
				this.coordBeforeCorrection = value;
			}
		}

		public string WaypointTypeAsString {
			get {
				string result;
				// These strings are written to the GPX type elements and are parsed back by
				// WaypointTypeFromString. Unlisted types give "", which WriteXML uses to skip its
				// type element.
				switch (this.waypointType) {
					case WAYPOINT_TYPE.MULTI:
						result = "Multi-cache";
						break;
					case WAYPOINT_TYPE.UNKNOWN:
						result = "Unknown Cache";
						break;
					case WAYPOINT_TYPE.TRADITIONAL:
						result = "Traditional Cache";
						break;
					case WAYPOINT_TYPE.EARTH:
						result = "Earth Cache";
						break;
					case WAYPOINT_TYPE.WEBCAM:
						result = "Webcam Cache";
						break;
					case WAYPOINT_TYPE.EVENT:
						result = "Event Cache";
						break;
					case WAYPOINT_TYPE.WHERIGO:
						result = "Wherigo Cache";
						break;
					case WAYPOINT_TYPE.VIRTUAL_CACHE:
						result = "Virtual Cache";
						break;
					case WAYPOINT_TYPE.LETTERBOX:
						result = "Letterbox Hybrid";
						break;
					case WAYPOINT_TYPE.MEGA_EVENT:
						result = "Mega-Event Cache";
						break;
					case WAYPOINT_TYPE.GIGA_EVENT:
						result = "Giga-Event Cache";
						break;
					case WAYPOINT_TYPE.CITO:
						result = "Cache In Trash Out Event";
						break;
					case WAYPOINT_TYPE.PARKING:
						result = "Parking Area";
						break;
					case WAYPOINT_TYPE.REFERENCE:
						result = "Reference Point";
						break;
					case WAYPOINT_TYPE.PHYSICAL_STAGE:
						result = "Physical Stage";
						break;
					case WAYPOINT_TYPE.VIRTUAL_STAGE:
						result = "Virtual Stage";
						break;
					case WAYPOINT_TYPE.TRAIL:
						result = "Trailhead";
						break;
					case WAYPOINT_TYPE.FINAL:
						result = "Final Location";
						break;
					default:
						result = "";
						break;
				}
				return result;
			}
		}

		public string NameWithoutCodes {
			get {
				return this.name;
			}
		}

		public WGS84Coordinate NearestTrackPoint {
			get {
				return this.nearestTrackPoint;
			}
			set {
				this.nearestTrackPoint = value;
			}
		}

		public ICollection<WGS84Coordinate> AdditionalCoordinates {
			get {
				return this.additionalCoordinates;
			}
			set {
				this.additionalCoordinates = value;
			}
		}

		public WGS84Coordinate OriginalCoordinates {
			get {
				return this.originalCoordinates;
			}
		}

		public WGS84Coordinate ParkingCoordinates {
			get {
				return this.parkingCoordinates;
			}
			set {
				this.parkingCoordinates = value;
			}
		}

		public bool IsTemporary {
			get {
				return this.isTemporary;
			}
			set {
				this.isTemporary = value;
			}
		}

		/// <summary>
		/// Only the first override records the position it replaced, so later overrides keep that
		/// first position as originalCoordinates. The setter has no getter; read CacheCoordinates
		/// or use the export paths.
		/// </summary>
		public WGS84Coordinate OverrideCoordinates {
			set {
				if (originalCoordinates == null) {
					originalCoordinates = new WGS84Coordinate(this);
				}
				this.Lat = value.Lat;
				this.Lon = value.Lon;
			}
		}

		public Waypoint Parent {
			get {
				return parent;
			}
			set {
				this.parent = value;
			}
		}

		public bool IsCache {
			get {
				// Requires the enum's integer value to be 1 through 18 and the waypoint not to be
				// a no-go point.
				return ((int)waypointType) >= 1 && ((int)waypointType) < 19 && !IsNoGoPoint;
			}
		}

		public bool IsNoGoPoint {
			get {
				// Case-insensitive search for "nogo". At least two characters must follow it, and
				// the second one (pos + 5) must be a digit, before the suffix is parsed. Example:
				// "NoGo500" has pos 0, length 7, and Name[5] is '0', so it parses "500" and the
				// radius is 500. "nogo5" fails the length test. A null name throws here.
				int pos = name.ToLower().IndexOf("nogo");
				return pos != -1 && pos < Name.Length - 5 && Char.IsDigit(Name[pos + 5]) && GetRadius() != -1;
			}
		}

		public int Radius {
			get {
				int result = -1;
				if (IsNoGoPoint) {
					result = GetRadius();
				}
				return result;
			}
		}

		private int GetRadius() {
			int result = -1;
			// Parses everything after "nogo" as an integer, so the name must hold nothing but the
			// number after it. Callers only reach this once IndexOf has found "nogo"; a
			// FormatException leaves the result at -1.
			string s = Name.Substring(Name.ToLower().IndexOf("nogo") + 4);
			try {
				result = int.Parse(s);
			}
			catch (FormatException) { }
			return result;

		}

		public void SetAttribute(int attrNumber, bool avail) {
			// Stores attrNumber when available and -attrNumber when not. Both signs can coexist in
			// the set because they are distinct values.
			attributes.Add(avail ? attrNumber : -attrNumber);
		}

		public ICollection<int> Attributes {
			get {
				return attributes;
			}
		}

		public bool HasAttribute(int attrNumber) {
			// Matches the exact signed value, so pass a negative number to ask whether an
			// attribute was recorded as absent.
			return attributes.Contains(attrNumber);
		}

		public string AttributesAsString {
			get {
				return AttributeManager.AsString(attributes);
			}
		}

		public bool SameCoordinates(Waypoint otherWP) {
			// Each axis is compared on its own against EPSILON, giving a box test rather than a
			// distance test.
			return Math.Abs(this.Lat - otherWP.Lat) < WGS84Coordinate.EPSILON
			       && Math.Abs(this.Lon - otherWP.Lon) < WGS84Coordinate.EPSILON;
		}

		public override string ToString() {
			return name + " - " + description;
		}

		public override bool Equals(object obj) {
			// Identity is the name alone, matching GetHashCode. Two waypoints with the same name
			// but different positions are equal. obj must be a Waypoint or the cast throws.
			return name.Equals(((Waypoint)obj).name);
		}

		public override int GetHashCode() {
			return name.GetHashCode();
		}

		int IComparable.CompareTo(object obj) {
			return String.CompareOrdinal(this.name, ((Waypoint)obj).name);
		}

		/// <summary>
		/// WORKING uses the current, possibly overridden, position. CACHE uses the position saved
		/// before the first override, and PARKING uses the parking position. Each falls back to the
		/// current position when its field is null, and any other output type also gets the current
		/// position.
		/// </summary>
		private WGS84Coordinate GetCoordForExport(GPXWriter.OUTPUT_TYPE outputType) {
			WGS84Coordinate result = this;
			switch (outputType) {
				case GPXWriter.OUTPUT_TYPE.WORKING:
					result = this;
					break;
				case GPXWriter.OUTPUT_TYPE.CACHE:
					result = originalCoordinates ?? this;
					break;
				case GPXWriter.OUTPUT_TYPE.PARKING:
					result = parkingCoordinates ?? this;
					break;
			}
			return result;
		}

		public WGS84Coordinate CacheCoordinates {
			get {
				// Without an override, a new copy of the current position is returned, so callers
				// cannot move this waypoint through the result.
				return originalCoordinates ?? new WGS84Coordinate(this);
			}
		}

		private void NanoCheck(string value) {
			// The early return on an existing "(Nano)" tag keeps the suffix from being appended
			// more than once. Matching is whole-word and case-insensitive, so "Nano-Dose" matches
			// but "nanocache" does not.
			if (string.IsNullOrEmpty(value) || this.container.Contains("(Nano)")) {
				return;
			}
			System.Text.RegularExpressions.Regex regex =
				new System.Text.RegularExpressions.Regex(@"\bnano\b",
				                                         System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (regex.IsMatch(value)) {
				this.container += " (Nano)";
			}
		}

		public void WriteXML(XmlWriter xmlWriter, GPXWriter.OUTPUT_TYPE outputType) {
			xmlWriter.WriteStartElement("wpt");

			WGS84Coordinate uploadCoord = this.GetCoordForExport(outputType);

			// Invariant culture keeps a decimal point in coordinates and numbers whatever the
			// system locale is.
			xmlWriter.WriteAttributeString("lat",
			                               uploadCoord.Lat.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("lon",
			                               uploadCoord.Lon.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			// Elevation is written from this waypoint even when the coordinates come from the
			// original or parking position.
			if (!double.IsNaN(elevation)) {
				xmlWriter.WriteElementString("ele",
				                             this.elevation.ToString(Globalization.CultureInfo.InvariantCulture));
			}
			xmlWriter.WriteElementString("name", this.name);

			if (!string.IsNullOrEmpty(this.DescWithoutPrefix)) {
				xmlWriter.WriteElementString("desc", this.DescWithoutPrefix);
			}
			if (!string.IsNullOrEmpty(this.urlname)) {
				xmlWriter.WriteElementString("urlname", this.urlname);
			}
			xmlWriter.WriteElementString("sym", (found ? "Geocache Found" : "Geocache"));

			if (!string.IsNullOrEmpty(WaypointTypeAsString)) {
				xmlWriter.WriteElementString("type", "Geocache|" + WaypointTypeAsString);
			}

			// The gsak extension element is always written, and is empty when no user data or
			// smart name is set.
			xmlWriter.WriteStartElement("gsak", "wptExtension", "http://www.gsak.net/xmlv1/5");
			if (!string.IsNullOrEmpty(userData1)) {
				xmlWriter.WriteElementString("gsak", "UserData", null, userData1);
			}
			if (!string.IsNullOrEmpty(userData2)) {
				xmlWriter.WriteElementString("gsak", "User2", null, userData2);
			}
			if (!string.IsNullOrEmpty(userData3)) {
				xmlWriter.WriteElementString("gsak", "User3", null, userData3);
			}
			if (!string.IsNullOrEmpty(userData4)) {
				xmlWriter.WriteElementString("gsak", "User4", null, userData4);
			}
			if (!string.IsNullOrEmpty(smartName)) {
				xmlWriter.WriteElementString("gsak", "SmartName", null, smartName);
			}
			xmlWriter.WriteEndElement(); //gsak:wptExtension

			xmlWriter.WriteStartElement("groundspeak", "cache", "http://www.groundspeak.com/cache/1/0");
			// Boolean ToString writes "True" or "False".
			xmlWriter.WriteAttributeString("available", available.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("archived", archived.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "name", null, DescWithoutPrefix);
			xmlWriter.WriteElementString("groundspeak", "type", null, WaypointTypeAsString);
			// The "0.#" format drops a zero fraction, so 2.0 becomes "2" and 1.5 stays "1.5".
			xmlWriter.WriteElementString("groundspeak", "difficulty", null,
			                             this.difficulty.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "terrain", null,
			                             this.terrain.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(container)) {
				xmlWriter.WriteElementString("groundspeak", "container", null, container);
			}

			if (!string.IsNullOrEmpty(hint)) {
				xmlWriter.WriteElementString("groundspeak", "encoded_hints", null, hint);
			}

			if (!string.IsNullOrEmpty(userNotes)) {
				xmlWriter.WriteElementString("groundspeak", "text", null, userNotes);
			}

			xmlWriter.WriteEndElement(); //groundspeak:cache
			xmlWriter.WriteEndElement(); //wpt
		}

		/// <summary>
		/// Unlike WriteXML, desc, urlname, type and container are written even when empty (type
		/// then reads "Geocache|"). There is no ele, gsak extension, hint or notes.
		/// </summary>
		public void WriteRouteXML(XmlWriter xmlWriter, GPXWriter.OUTPUT_TYPE outputType) {
			xmlWriter.WriteStartElement("rtept");

			WGS84Coordinate uploadCoord = this.GetCoordForExport(outputType);

			xmlWriter.WriteAttributeString("lat",
			                               uploadCoord.Lat.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("lon",
			                               uploadCoord.Lon.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("name", this.name);
			xmlWriter.WriteElementString("desc", this.DescWithoutPrefix);
			xmlWriter.WriteElementString("urlname", this.urlname);
			xmlWriter.WriteElementString("sym", (found ? "Geocache Found" : "Geocache"));
			xmlWriter.WriteElementString("type", "Geocache|" + WaypointTypeAsString);
			xmlWriter.WriteStartElement("groundspeak", "cache", "http://www.groundspeak.com/cache/1/0");
			xmlWriter.WriteAttributeString("available", available.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("archived", archived.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "name", null, DescWithoutPrefix);
			xmlWriter.WriteElementString("groundspeak", "type", null, WaypointTypeAsString);
			xmlWriter.WriteElementString("groundspeak", "difficulty", null,
			                             this.difficulty.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "terrain", null,
			                             this.terrain.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "container", null,
			                             container);
			xmlWriter.WriteEndElement(); //groundspeak:cache
			xmlWriter.WriteEndElement(); //rtept
		}

		/// <summary>
		/// Writes the same content as WriteRouteXML, but inside a trkpt element.
		/// </summary>
		public void WriteTrackXML(XmlWriter xmlWriter, GPXWriter.OUTPUT_TYPE outputType) {
			xmlWriter.WriteStartElement("trkpt");

			WGS84Coordinate uploadCoord = this.GetCoordForExport(outputType);

			xmlWriter.WriteAttributeString("lat",
			                               uploadCoord.Lat.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("lon",
			                               uploadCoord.Lon.ToString(
			                               	Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("name", this.name);
			xmlWriter.WriteElementString("desc", this.DescWithoutPrefix);
			xmlWriter.WriteElementString("urlname", this.urlname);
			xmlWriter.WriteElementString("sym", (found ? "Geocache Found" : "Geocache"));
			xmlWriter.WriteElementString("type", "Geocache|" + WaypointTypeAsString);
			xmlWriter.WriteStartElement("groundspeak", "cache", "http://www.groundspeak.com/cache/1/0");
			xmlWriter.WriteAttributeString("available", available.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("archived", archived.ToString(Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "name", null, DescWithoutPrefix);
			xmlWriter.WriteElementString("groundspeak", "type", null, WaypointTypeAsString);
			xmlWriter.WriteElementString("groundspeak", "difficulty", null,
			                             this.difficulty.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "terrain", null,
			                             this.terrain.ToString("0.#", Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("groundspeak", "container", null,
			                             container);
			xmlWriter.WriteEndElement(); //groundspeak:cache
			xmlWriter.WriteEndElement(); //trkpt
		}

		/// <summary>
		/// Takes the absolute value, divides by 10 if it is at least 10, then replaces anything
		/// still above 10 with 5. Examples: -3 gives 3, 25 gives 2.5, 10 gives 1, and 150 goes to
		/// 15 and then to 5.
		/// </summary>
		protected double Normalize(double input) {
			if (input < 0) {
				input = -input;
			}
			if (input >= 10) {
				input /= 10;
			}
			if (input > 10) {
				input = 5;
			}
			return input;
		}
	}

	/// <summary>
	/// Sorts by ascending type number. Ties then go by descending vote, terrain and difficulty,
	/// then descending kms, then ordinal name.
	/// </summary>
	public class WpTypeComparer : IComparer<Waypoint> {
		public int Compare(Waypoint x, Waypoint y) {
			int result = (int)x.WaypointType - (int)y.WaypointType;
			if (result == 0) {
				// Scaled by 10 and truncated to int, so gaps under 0.1 count as equal and fall
				// through to the next key. Example: votes x = 3.5 and y = 3.0 give 30 - 35 = -5,
				// so x sorts first.
				result = (int)(10 * y.GcvAverageVote - 10 * x.GcvAverageVote);
				if (result == 0) {
					result = (int)(10 * y.Terrain - 10 * x.Terrain);
					if (result == 0) {
						result = (int)(10 * y.Difficulty - 10 * x.Difficulty);
						if (result == 0) {
							// Scaled by 1000, so distance gaps under 0.001 are treated as ties.
							result = (int)(1000 * y.Kms - 1000 * x.Kms);
							if (result == 0) {
								result = String.CompareOrdinal(x.Name, y.Name);
							}
						}
					}
				}
			}
			return result;
		}
	}
}
