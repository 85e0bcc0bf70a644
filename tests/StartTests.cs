/*
 * Checks against the shared site that Admin_Register.aspx answers 200 with the seed title, records
 * one visit, and that the data file and dll are not served.
 */
using System.Net;
using Xunit;

namespace telrevex.Tests
{
    [Collection("site")]
    public class StartTests
    {
        private readonly SiteFixture site;

        public StartTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void Admin_Register_answers_with_the_seed_title_and_the_visit_is_recorded()
        {
            // Counting before and after keeps the check valid when earlier tests in the collection
            // have already added visits.
            int before = int.Parse(site.Sql("SELECT COUNT(*) FROM blog_VisitorRecord"));
            Answer page = new Browser(site.BaseUrl).Get("Admin_Register.aspx");
            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.Contains("<title>TelreVex Blog", page.Body);
            Assert.Equal(before + 1, int.Parse(site.Sql("SELECT COUNT(*) FROM blog_VisitorRecord")));
            Assert.Equal(HttpStatusCode.NotFound, new Browser(site.BaseUrl).Get("App_Data/telrevex.db").Status);
            Assert.Equal(HttpStatusCode.NotFound, new Browser(site.BaseUrl).Get("bin/telrevex.dll").Status);
        }
    }
}
