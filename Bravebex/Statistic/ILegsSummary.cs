using System.Collections.Generic;

namespace Bravebex.Statistic {
	/// <summary>
	/// Zusammenfassung von Etappen je Geschwindigkeitsklasse: Distanz, Dauer, Auf- und Abstieg, und die Summen.
	/// </summary>
	public interface ILegsSummary {
		IDictionary<Leg.SpeedClassEnum, double> Distances { get; }
		IDictionary<Leg.SpeedClassEnum, double> Durations { get; }
		IDictionary<Leg.SpeedClassEnum, double> Rauf { get; }
		IDictionary<Leg.SpeedClassEnum, double> Runter { get; }

		/// <summary>Meter</summary>
		double TotalDistance { get; }

		/// <summary>Sekunden</summary>
		double TotalDuration { get; }

		void UpdateSummaries();
	}
}
