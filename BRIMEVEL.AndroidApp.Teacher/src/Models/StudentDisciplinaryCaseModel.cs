/*
 * One disciplinary case for a student, with its type and category titles, entry id, description,
 * class, date and a CanDelete flag.
 */
using Brimevel.ForAndroid;
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
	public class StudentDisciplinaryCaseModel
	{
		public long Id { get; set; }

		public TitleModel Type { get; set; }
		public TitleModel Category { get; set; }

		public long EntryId { get; set; }

		public string Desc { get; set; }
		public string ClassTitle { get; set; }
		public string Date { get; set; }

		public bool CanDelete { get; set; }
	}
}
