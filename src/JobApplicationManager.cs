using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Opens managerial vacancies at other clubs as a career goes on.
	/// </summary>
	public class JobApplicationManager
	{
		public DateTime StartDate;

		public JobApplicationManager(DateTime startDate)
		{
			StartDate = startDate;
		}

		public bool ShouldGenerateVacancies()
		{
			throw new NotImplementedException();
		}

		public void GenerateVacancies(List<int> chosenCountries)
		{
			throw new NotImplementedException();
		}
	}
}
