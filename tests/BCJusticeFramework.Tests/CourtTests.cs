/*
 * Checks how the court turns arrest reports into cases and finalizes them on Tick, and how license
 * actions and CCW submissions update civilian records. Outcomes are steered through
 * core.Settings.Court. ReviewSeconds at 0 lets a case finalize on the next Tick, and the
 * FailureToAppear, Guilty and LicenseAction chances at 0 or 100 make each result certain.
 * SubmitArrestReportToCourt appends to core.Database.Court.Cases, so new cases are read back from
 * the end of that list.
 */
using System;
using System.Linq;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using BCJusticeFramework.Systems;
using BCJusticeFramework.UI;
using Xunit;

namespace BCJusticeFramework.Tests
{
    public class CourtTests
    {
        /// <summary>
        /// Builds an ArrestRecord holding the given charges; called with no arguments it has none.
        /// </summary>
        private static ArrestRecord Report(params ChargeRecord[] charges)
        {
            ArrestRecord report = new ArrestRecord();
            report.Charges.AddRange(charges);
            return report;
        }

        [Fact]
        public void ScheduledCaseIsFinalizedAfterTheReviewTime()
        {
            using (TestWorld world = new TestWorld())
            using (ApiEvents events = new ApiEvents())
            {
                var core = world.StartCore();
                var court = core.Settings.Court;
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                // Each call files a fresh case for the same civilian with a 300 and a 200 fine, so
                // every verdict below is checked on its own case.
                Func<CourtCase> file = () =>
                {
                    core.Court.SubmitArrestReportToCourt(civ.Id, "PLAYER", Report(new ChargeRecord { Name = "Assault", Fine = 300, MinMonths = 1, MaxMonths = 2 }, new ChargeRecord { Name = "Theft", Fine = 200 }));
                    return core.Database.Court.Cases.Last();
                };

                CourtCase absent = file();
                // With the default review time the case is not yet due, so one Tick leaves it
                // Scheduled.
                core.Court.Tick();
                Assert.Equal("Scheduled", absent.Status);

                court.ReviewSeconds = 0;
                court.FailureToAppearChance = 100;
                core.Court.Tick();
                // A failure to appear forfeits bail and adds an active bench warrant to the
                // civilian.
                Assert.Equal("Failure To Appear", absent.Verdict);
                Assert.Equal("Forfeited", absent.BailStatus);
                WarrantRecord warrant = civ.Warrants.Single();
                Assert.Equal("Bench Warrant", warrant.Name);
                Assert.Equal("Active", warrant.Status);

                court.FailureToAppearChance = 0;
                court.GuiltyChance = 100;
                court.LicenseActionChance = 100;
                CourtCase guilty = file();
                core.Court.Tick();
                Assert.Equal("Finalized", guilty.Status);
                Assert.Equal("Guilty", guilty.Verdict);
                // The guilty fine of 500 is the two charge fines added, 300 plus 200.
                Assert.Equal(500, guilty.Fine);
                Assert.InRange(guilty.JailDays, 31, 72);
                // The release date is the finalization time plus the jail days.
                Assert.Equal(guilty.Finalized.AddDays(guilty.JailDays), guilty.ReleaseEligible);
                Assert.Equal("Suspended", guilty.LicenseAction);
                Assert.Equal("Suspended", civ.Licenses.First(l => l.Type == "Driver License").Status);

                court.GuiltyChance = 0;
                // Probation is set beforehand to show that a dismissal clears the flag but keeps
                // the reason text.
                civ.OnProbation = true;
                civ.ProbationReason = "Earlier case";
                CourtCase dismissed = file();
                core.Court.Tick();
                Assert.Equal("Dismissed", dismissed.Verdict);
                Assert.Equal(0, dismissed.Fine);
                Assert.Equal(0, dismissed.JailDays);
                Assert.Equal("None", dismissed.LicenseAction);
                Assert.Equal("Released / Refunded", dismissed.BailStatus);
                Assert.False(civ.OnProbation);
                Assert.Equal("Earlier case", civ.ProbationReason);

                Assert.Equal(new[] { "CourtCaseFinalized:Failure To Appear", "CourtCaseFinalized:Guilty", "CourtCaseFinalized:Dismissed" }, events.Raised.Where(e => e.StartsWith("CourtCaseFinalized")));
                // An extra Tick must not finalize any case again, so the event count stays at
                // three.
                core.Court.Tick();
                Assert.Equal(3, events.Raised.Count(e => e.StartsWith("CourtCaseFinalized")));
            }
        }

        [Fact]
        public void BailAndJailTimeStayWithinTheirBounds()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                // Review time 0, no failures to appear and certain guilt make every case finalize
                // as Guilty on the single Tick below.
                core.Settings.Court.ReviewSeconds = 0;
                core.Settings.Court.FailureToAppearChance = 0;
                core.Settings.Court.GuiltyChance = 100;
                CivilianProfile civ = core.Database.CreateRandomCivilian();

                core.Court.SubmitArrestReportToCourt(civ.Id, "PLAYER", Report(new ChargeRecord { Fine = 300 }));
                core.Court.SubmitArrestReportToCourt(civ.Id, "PLAYER", Report(new ChargeRecord { Fine = 150000 }));
                core.Court.SubmitArrestReportToCourt(civ.Id, "PLAYER", Report());
                core.Court.SubmitArrestReportToCourt(civ.Id, "PLAYER", Report(Enumerable.Range(0, 3).Select(i => new ChargeRecord { MinYears = 5, MaxYears = 20 }).ToArray()));
                var cases = core.Database.Court.Cases;
                // A 300 fine gives bail of 500 to 900, a 150000 fine is capped at 100000, and a
                // report with no charges still gets 250 to 1499.
                Assert.InRange(cases[0].BailAmount, 500, 900);
                Assert.Equal(100000, cases[1].BailAmount);
                Assert.InRange(cases[2].BailAmount, 250, 1499);

                core.Court.Tick();
                // Three charges of 5 to 20 years could add up to far more, yet jail time is
                // expected at 3650 days; the chargeless case still gets 1 to 9 days.
                Assert.Equal(3650, cases[3].JailDays);
                Assert.InRange(cases[2].JailDays, 1, 9);
            }
        }

        [Fact]
        public void LicenseActionChangesOnlyTheFirstDriverLicense()
        {
            CivilianProfile civ = new CivilianProfile();
            civ.Licenses.Add(new LicenseRecord { Type = "Pilot License", Status = "Valid" });
            civ.Licenses.Add(new LicenseRecord { Type = "Driver License", Status = "Valid" });
            civ.Licenses.Add(new LicenseRecord { Type = "Driver License", Status = "Valid" });

            // Possible Suspension changes nothing. Revoked and Suspended / Revoked change only the
            // first Driver License, at index 1 after the pilot license, and the later action
            // overwrites the earlier one.
            LicenseEnforcementSystem.ApplyLicenseAction(civ, "Possible Suspension");
            Assert.Equal("Valid", civ.Licenses[1].Status);
            LicenseEnforcementSystem.ApplyLicenseAction(civ, "Revoked");
            Assert.Equal("Revoked", civ.Licenses[1].Status);
            LicenseEnforcementSystem.ApplyLicenseAction(civ, "Suspended / Revoked");
            Assert.Equal(new[] { "Valid", "Suspended", "Valid" }, civ.Licenses.Select(l => l.Status));
        }

        [Fact]
        public void SubmissionSummarisesEvidenceAndDropsUnknownCivilians()
        {
            using (TestWorld world = new TestWorld())
            {
                var core = world.StartCore();
                CCWSubmissionService service = new CCWSubmissionService(core.Database, core.Court, core.Radio);
                CivilianProfile civ = core.Database.CreateRandomCivilian();
                // Seven evidence items are added so the notes below show that only the last five,
                // T3 to T7, are summarised.
                for (int i = 1; i <= 7; i++) civ.Evidence.Add(new EvidenceRecord { Type = "T" + i, Result = "R" + i });

                // A session for an unknown civilian id is dropped, so its citation is not counted
                // for the officer.
                CCWSession lost = new CCWSession { CivilianId = "nobody" };
                lost.Citations.Add(new CitationRecord { Name = "Speeding" });
                service.Submit(lost);
                Assert.Equal(0, world.PlayerOfficer.CitationsIssued);

                CCWSession session = new CCWSession { CivilianId = civ.Id };
                session.Warnings.Add(new WarningRecord { Name = "Lights" });
                session.ArrestReport.Charges.Add(new ChargeRecord { Name = "Theft" });
                session.ArrestReport.Notes = "Found in car.";
                // Marks the session's warnings and arrest report as Notice To Appear, which the
                // stored records must keep.
                session.SyncNoticeToAppear(true);
                service.Submit(session);

                Assert.Equal("Found in car. | Evidence: T3=R3; T4=R4; T5=R5; T6=R6; T7=R7", civ.Arrests.Single().Notes);
                Assert.True(civ.Warnings.Single().NoticeToAppear);
                Assert.True(civ.Arrests.Single().NoticeToAppear);
                Assert.Equal(1, world.PlayerOfficer.CasesSubmitted);
            }
        }
    }
}
