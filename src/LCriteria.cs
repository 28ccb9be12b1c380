/*
 * Decides whether a pen document matches a rule's conditions: an activity, plus two text
 * conditions with their own matching modes, one on the document's To tag and one on its Subject
 * tag. Check compares the activity first. It then upper-cases both sides of each text pair and
 * hands them to CheckString, and the document matches only when all three tests pass.
 */
using System;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	public class LCriteria
	{
		private RuleConst.ActivityEnum m_Activity;
		private string m_To;
		private string m_Title;
		private RuleConst.MatchingEnum m_MatchingTo;
		private RuleConst.MatchingEnum m_MatchingTitle;

		/// <summary>
		/// With these defaults both text conditions pass, because an empty Contains pattern always
		/// passes, while the activity test passes only for documents whose activity is also NotSet.
		/// </summary>
		public LCriteria()
		{
			m_Activity = RuleConst.ActivityEnum.NotSet;
			m_To = "";
			m_Title = "";
			m_MatchingTo = RuleConst.MatchingEnum.StringContains;			
			m_MatchingTitle = RuleConst.MatchingEnum.StringContains;
		}

		public LCriteria(LCriteria aCriteria)
		{
			m_Activity = aCriteria.Activity;
			m_To = aCriteria.To;
			m_Title = aCriteria.Title;
			m_MatchingTo = aCriteria.MatchingTo;
			m_MatchingTitle = aCriteria.MatchingTitle;
		}
	
		/// <summary>
		/// Takes title before to, while the two matching modes come To first and then Title;
		/// LRule's long constructor passes its arguments in exactly this order.
		/// </summary>
		public LCriteria(RuleConst.ActivityEnum activity, string title, string to, RuleConst.MatchingEnum matchingTo, RuleConst.MatchingEnum matchingTitle)
		{
			m_Activity = activity;
			m_To = to;
			m_Title = title;
			m_MatchingTo = matchingTo;
			m_MatchingTitle = matchingTitle;
		}

		public RuleConst.ActivityEnum Activity
		{
			get{return m_Activity;}
			set{m_Activity = value;}
		}

		public string To
		{
			get{return m_To;}
			set{m_To = value;}
		}

		public string Title
		{
			get{return m_Title;}
			set{m_Title = value;}
		}

		public RuleConst.MatchingEnum MatchingTo
		{
			get{return m_MatchingTo;}
			set{m_MatchingTo = value;}
		}

		public RuleConst.MatchingEnum MatchingTitle
		{
			get{return m_MatchingTitle;}
			set{m_MatchingTitle = value;}
		}

		public bool Check(LDocument aPenDoc)
		{
			bool retCode = false;
            string sTo = aPenDoc.EditableEmbeddedTags.To;
            string sTitle = aPenDoc.EditableEmbeddedTags.Subject;

            // All accepts any document activity except NotSet; every other setting, NotSet
            // included, needs an exact match with the document's activity.
            if (((Activity == RuleConst.ActivityEnum.All) && (aPenDoc.EditableEmbeddedTags.Activity != RuleConst.ActivityEnum.NotSet)) ||
                (Activity == aPenDoc.EditableEmbeddedTags.Activity)) // Is the right activity
			{
				// Both sides are upper-cased, so every mode ignores case: Title "report" with
				// StartsWith passes for Subject "Report Q3" because "REPORT Q3" starts with
				// "REPORT". To and Subject must not be null here.
				if(CheckString(sTo.ToUpper(), m_MatchingTo, To.ToUpper()) &&
                   CheckString(sTitle.ToUpper(), m_MatchingTitle, Title.ToUpper()))	// Are the right to and title
				{
					retCode = true;
				}
			}
			return retCode;
		}

		/// <summary>
		/// An empty pattern in the Contains, DoesNotContain, StartsWith and EndsWith modes always
		/// passes, even against an empty field. A non-empty pattern never passes against an empty
		/// field, except for DoesNotContain.
		/// </summary>
		private bool CheckString(string str1, RuleConst.MatchingEnum matching, string str2)
		{
			bool retCode = false;
			switch (matching)
			{
				case RuleConst.MatchingEnum.EndsWith:
					if (str2 == "")
						retCode = true;
					else
						if ((str1 != "") && (str1.EndsWith(str2)))
						retCode = true;
					break;
				case RuleConst.MatchingEnum.StringContains:
					if (str2 == "")
						retCode = true;
					else
						if ((str1 != "") && (str1.IndexOf(str2) >= 0))
						retCode = true;
					break;
				case RuleConst.MatchingEnum.StringDoesNotContain:
					if (str2 == "")
						retCode = true;
					else
						if ((str1 == "") || (str1.IndexOf(str2) < 0))
						retCode = true;
					break;
                case RuleConst.MatchingEnum.StartsWith:
					if (str2 == "")
						retCode = true;
					else
						if ((str1 != "") && (str1.StartsWith(str2)))
						retCode = true;
					break;
				// Equality is tested on the upper-cased text, so "Abc" and "ABC" count as equal.
				case RuleConst.MatchingEnum.IsEqualTo:
					if (str1 == str2)
						retCode = true;
					break;
				// Before and After leave the result false, so a condition set to either of them
				// never matches.
				case RuleConst.MatchingEnum.IsNot:
					if (str1 != str2)
						retCode = true;
					break;
				case RuleConst.MatchingEnum.IsEmpty:
					if (str1 == "")
						retCode = true;
					break;
				case RuleConst.MatchingEnum.IsNotEmpty:
					if (str1 != "")
						retCode = true;
					break;
				case RuleConst.MatchingEnum.Before:
					break;
				case RuleConst.MatchingEnum.After:
					break;
			}
			return retCode;
		}
	}
}
