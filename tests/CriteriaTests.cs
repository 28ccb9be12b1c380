/*
 * Checks how LCriteria decides whether a page matches, using its title mode, recipient mode and
 * activity, and that LRules.GetMatchingRules returns only the rules that are active and match.
 */
using Xunit;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager.Tests
{
	public class CriteriaTests : TestBase
	{
		[Fact]
		public void GetMatchingRules_GivesTheActiveRulesForThePage()
		{
			LDocument page = Page("garden", "Sketch").Document;
			LRules rules = new LRules();

			// A page named "garden" with activity Sketch matches only the default rule at index 1,
			// so deactivating that rule leaves no match.
			Assert.Equal("Sketches are saved as pictures", Assert.Single(rules.GetMatchingRules(page)).Description);
			rules[1].IsActive = false;
			Assert.Empty(rules.GetMatchingRules(page));
		}

		/// <summary>
		/// Matching ignores case: "MEET" is found in "Meeting", and "minutes" equals "Minutes". An
		/// empty pattern never equals a real title. IsEmpty and IsNotEmpty look only at the title,
		/// and Before never matches a title here.
		/// </summary>
		[Theory]
		[InlineData(RuleConst.MatchingEnum.StringContains, "MEET", "Meeting", true)]
		[InlineData(RuleConst.MatchingEnum.StringContains, "meet", "", false)]
		[InlineData(RuleConst.MatchingEnum.StringDoesNotContain, "urgent", "", true)]
		[InlineData(RuleConst.MatchingEnum.StringDoesNotContain, "urgent", "An urgent call", false)]
		[InlineData(RuleConst.MatchingEnum.StartsWith, "min", "Minutes", true)]
		[InlineData(RuleConst.MatchingEnum.EndsWith, "min", "Minutes", false)]
		[InlineData(RuleConst.MatchingEnum.IsEqualTo, "minutes", "Minutes", true)]
		[InlineData(RuleConst.MatchingEnum.IsEqualTo, "", "Minutes", false)]
		[InlineData(RuleConst.MatchingEnum.IsNot, "Draft", "Minutes", true)]
		[InlineData(RuleConst.MatchingEnum.IsNot, "minutes", "Minutes", false)]
		[InlineData(RuleConst.MatchingEnum.IsEmpty, "", "Minutes", false)]
		[InlineData(RuleConst.MatchingEnum.IsNotEmpty, "", "Minutes", true)]
		[InlineData(RuleConst.MatchingEnum.IsNotEmpty, "", "", false)]
		[InlineData(RuleConst.MatchingEnum.Before, "", "Minutes", false)]
		public void ATitle_MatchesAsItsModeSays(RuleConst.MatchingEnum mode, string pattern, string title, bool matches)
		{
			LDocument page = Page().Document;
			page.EditableEmbeddedTags.Subject = title;

			// The arguments are, in order: activity, title pattern, recipient pattern, recipient
			// mode and title mode. The recipient side uses StringContains with an empty pattern
			// and passes for the default recipient, so only the title mode decides.
			LCriteria criteria = new LCriteria(RuleConst.ActivityEnum.All, pattern, "", RuleConst.MatchingEnum.StringContains, mode);

			Assert.Equal(matches, criteria.Check(page));
		}

		[Theory]
		[InlineData(RuleConst.MatchingEnum.IsNotEmpty, "bob", true)]
		[InlineData(RuleConst.MatchingEnum.IsEmpty, "bob", false)]
		public void ARecipient_MatchesAsItsModeSays(RuleConst.MatchingEnum mode, string to, bool matches)
		{
			LDocument page = Page().Document;
			page.EditableEmbeddedTags.To = to;

			// Here the title side is neutral, an empty StringContains pattern against "Minutes",
			// so only the recipient mode decides.
			LCriteria criteria = new LCriteria(RuleConst.ActivityEnum.All, "", "", mode, RuleConst.MatchingEnum.StringContains);

			Assert.Equal(matches, criteria.Check(page));
		}

		[Theory]
		[InlineData(RuleConst.ActivityEnum.All, "Sketch", true)]
		[InlineData(RuleConst.ActivityEnum.All, "NotSet", false)]
		[InlineData(RuleConst.ActivityEnum.Sketch, "Sketch", true)]
		[InlineData(RuleConst.ActivityEnum.Email, "Sketch", false)]
		public void TheActivity_MustBeTheRulesOrAnyForAll(RuleConst.ActivityEnum activity, string pageActivity, bool matches)
		{
			// Activity All accepts any page that has an activity set, but not "NotSet"; any other
			// activity must equal the page's.
			LCriteria criteria = new LCriteria(activity, "", "", RuleConst.MatchingEnum.StringContains, RuleConst.MatchingEnum.StringContains);

			Assert.Equal(matches, criteria.Check(Page("page", pageActivity).Document));
		}
	}
}
