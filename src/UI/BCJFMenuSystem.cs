/*
 * Builds and drives the RAGENativeUI menus for traffic stops, officer and civilian profiles,
 * citation, warning and arrest builders, court cases and investigation tests. Tick must run every
 * game tick. It processes every menu in the shared pool, counts down a hotkey debounce, and opens
 * menus from the configured keys. Each Open method builds a fresh menu from current data (the
 * active civilian and the XML catalogs), adds it to the pool and shows it, and its selection
 * handler calls the traffic-stop, evidence, radio and submission services. Pausing is tied to the
 * profile menu through _pauseMenu, which Tick and CloseCurrentMenu clear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Rage;
using Rage.Native;
using RAGENativeUI;
using RAGENativeUI.Elements;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using BCJusticeFramework.Systems;

namespace BCJusticeFramework.UI
{
    /// <summary>
    /// Keeps no per-menu state beyond the pause owner and the debounce counter; every other menu
    /// lives only in the pool and in the closures of its handlers.
    /// </summary>
    public sealed class BCJFMenuSystem
    {
        /// <summary>
        /// Supplies the keybind names read every tick and the switch that can turn the profile menu
        /// off.
        /// </summary>
        private readonly BCJFSettings _settings;
        /// <summary>
        /// Source of stored civilians, court cases and the random civilian used when none exist;
        /// also handed to the evidence and submission services.
        /// </summary>
        private readonly DatabaseService _db;
        /// <summary>
        /// The dialogue, citation, warning and charge lists are read each time a menu is built, so
        /// catalog contents are taken as they stand at that moment.
        /// </summary>
        private readonly XmlCatalogService _catalogs;
        /// <summary>
        /// Status and result messages are sent through Push on this object, alongside a few
        /// on-screen notifications.
        /// </summary>
        private readonly RadioSystem _radio;
        private readonly CourtSystem _court;
        /// <summary>
        /// Created here over the same DatabaseService instance rather than passed in.
        /// </summary>
        private readonly EvidenceService _evidence;
        /// <summary>
        /// GetActiveCivilian reads its CurrentCivilian first, and the action menu forwards commands
        /// and questions to it.
        /// </summary>
        private readonly TrafficStopSystem _trafficStops;
        private readonly EvidenceBoxSystem _evidenceBox;

        /// <summary>
        /// One pool for every menu made here; ProcessMenus in Tick draws and handles input for all
        /// of them, so a menu not added to it would never show.
        /// </summary>
        private readonly MenuPool _pool = new MenuPool();
        private UIMenu _mainMenu;
        /// <summary>
        /// The profile menu that paused the game, if any; Tick resumes the game once this menu is
        /// hidden, and CloseCurrentMenu clears it when a builder takes over.
        /// </summary>
        private UIMenu _pauseMenu;
        /// <summary>
        /// Ticks left before any hotkey may fire again; set to 25 by all three hotkeys, so pressing
        /// the main-menu key also blocks the profile and jail keys for those ticks.
        /// </summary>
        private int _debounce;

        public BCJFMenuSystem(BCJFSettings settings, DatabaseService db, XmlCatalogService catalogs, RadioSystem radio, CourtSystem court, TrafficStopSystem trafficStops, EvidenceBoxSystem evidenceBox)
        {
            _settings = settings;
            _db = db;
            _catalogs = catalogs;
            _radio = radio;
            _court = court;
            _trafficStops = trafficStops;
            _evidenceBox = evidenceBox;
            // Evidence records are written through this service, over the same database the menus
            // read.
            _evidence = new EvidenceService(_db);
            // The main menu is built once here; every other menu is built on demand.
            BuildMainMenu();
        }

        public void Tick()
        {
            // Runs before the hotkey checks so menu input and drawing happen every tick whatever
            // the keys do.
            _pool.ProcessMenus();

            // Catches the paused profile menu being closed by any route, including the back key,
            // and resumes the game; clearing the field stops later ticks from unpausing again.
            if (_pauseMenu != null && !_pauseMenu.Visible)
            {
                Game.IsPaused = false;
                _pauseMenu = null;
            }

            // Counting down one per tick means roughly 25 ticks must pass between hotkey actions.
            if (_debounce > 0) _debounce--;

            // The key name is parsed again every tick, falling back to F9 when the setting is not
            // a valid Keys name; the two hotkeys below follow the same pattern.
            if (Game.IsKeyDown(ParseKey(_settings.Keybinds.OpenMainMenu, Keys.F9)) && _debounce == 0)
            {
                // Toggles rather than opens, so the same key also closes the main menu.
                _mainMenu.Visible = !_mainMenu.Visible;
                _debounce = 25;
            }

            if (Game.IsKeyDown(ParseKey(_settings.Keybinds.OpenProfileMenu, Keys.F8)) && _debounce == 0)
            {
                _debounce = 25;
                // Opened with pauseGame true, so the game stays paused until this profile menu is
                // hidden.
                OpenTrafficStopProfileMenu(true);
            }

            if (Game.IsKeyDown(ParseKey(_settings.Keybinds.JailWaypoint, Keys.J)) && _debounce == 0)
            {
                _debounce = 25;
                // Runs the same routine as the menu entry, including its check for unset
                // coordinates.
                SetJailWaypoint();
            }
        }

        private void BuildMainMenu()
        {
            _mainMenu = new UIMenu("BCJF", "BC JUSTICE FRAMEWORK");
            _pool.Add(_mainMenu);

            UIMenuItem trafficProfile = new UIMenuItem("Traffic Stop Profile", "Readable traffic stop profile with records and report buttons.");
            UIMenuItem trafficActions = new UIMenuItem("Traffic Stop Actions", "Questions, documents, tests, searches, and builder shortcuts.");
            UIMenuItem officerProfile = new UIMenuItem("Officer Profile", "View your BCJF officer profile.");
            UIMenuItem civilianProfile = new UIMenuItem("Civilian Profile", "View current or latest civilian profile.");
            UIMenuItem citations = new UIMenuItem("Citation Builder", "Create citations from citations.xml.");
            UIMenuItem warnings = new UIMenuItem("Warning Builder", "Create warnings from warnings.xml.");
            UIMenuItem arrestReport = new UIMenuItem("Arrest Report Builder", "Create charges from charges.xml.");
            UIMenuItem courtCases = new UIMenuItem("Court Cases", "View pending and finalized court cases.");
            UIMenuItem investigations = new UIMenuItem("Investigation Tools", "Frisk, breathalyzer, drug swab, and vehicle search.");

            _mainMenu.AddItem(trafficProfile);
            _mainMenu.AddItem(trafficActions);
            _mainMenu.AddItem(officerProfile);
            _mainMenu.AddItem(civilianProfile);
            _mainMenu.AddItem(citations);
            _mainMenu.AddItem(warnings);
            _mainMenu.AddItem(arrestReport);
            _mainMenu.AddItem(courtCases);
            _mainMenu.AddItem(investigations);

            // Each branch compares the selected item with a captured local, so reordering the
            // AddItem calls does not change which action runs. The main menu hides first so only
            // the opened menu is shown; only the profile route from here pauses the game.
            _mainMenu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                _mainMenu.Visible = false;
                if (item == trafficProfile) OpenTrafficStopProfileMenu(true);
                if (item == trafficActions) OpenTrafficStopActionsMenu();
                if (item == officerProfile) new OfficerProfileMenu(_db, _pool).Open();
                // Receives whichever civilian GetActiveCivilian resolves at the moment of
                // selection.
                if (item == civilianProfile) new CivilianProfileMenu(_pool).Open(GetActiveCivilian());
                if (item == citations) OpenCitationMenu();
                if (item == warnings) OpenWarningMenu();
                if (item == arrestReport) OpenArrestReportMenu();
                if (item == courtCases) OpenCourtMenu();
                if (item == investigations) OpenInvestigationMenu();
            });
        }

        /// <summary>
        /// Picks the civilian every menu acts on: the current traffic-stop subject if there is one,
        /// otherwise the last civilian in the stored list, otherwise a newly created random one
        /// when the list is empty. Example: with no active stop and three stored civilians the
        /// third is returned.
        /// </summary>
        private CivilianProfile GetActiveCivilian()
        {
            if (_trafficStops != null && _trafficStops.CurrentCivilian != null)
                return _trafficStops.CurrentCivilian;

            if (_db.Civilians.Civilians.Count == 0)
                return _db.CreateRandomCivilian();

            return _db.Civilians.Civilians[_db.Civilians.Civilians.Count - 1];
        }

        private void OpenTrafficStopProfileMenu(bool pauseGame)
        {
            // With this setting off, both the hotkey and the main-menu entry do nothing.
            if (!_settings.Systems.EnableTrafficStopMenu) return;

            // All values are read now, so the menu is a snapshot and does not refresh if the
            // records change while it is open.
            CivilianProfile civ = GetActiveCivilian();
            UIMenu menu = new UIMenu("Traffic Stop", civ.FullName.ToUpper());
            _pool.Add(menu);

            menu.AddItem(new UIMenuItem("First Name", civ.FirstName));
            menu.AddItem(new UIMenuItem("Last Name", civ.LastName));
            menu.AddItem(new UIMenuItem("Age", civ.Age.ToString()));
            menu.AddItem(new UIMenuItem("Address", civ.Address));
            menu.AddItem(new UIMenuItem("Times Stopped", civ.TimesStopped.ToString()));
            // A missing or blank reason shows a placeholder through Safe instead of a bare 'Yes -
            // '.
            menu.AddItem(new UIMenuItem("Probation", civ.OnProbation ? "Yes - " + Safe(civ.ProbationReason, "Reason not listed") : "No"));
            menu.AddItem(new UIMenuItem("Parole", civ.OnParole ? "Yes - " + Safe(civ.ParoleReason, "Reason not listed") : "No"));

            // The first license whose type mentions weapon, firearm or concealed; that license
            // also still appears in the full list below.
            LicenseRecord gun = GetGunLicense(civ);
            menu.AddItem(new UIMenuItem("Gun License", gun != null ? gun.Type + " | " + gun.Status + " | Expires " + gun.ExpirationDate.ToShortDateString() : "No"));

            // Header rows are ordinary items with no handler branch, so selecting one does
            // nothing.
            menu.AddItem(new UIMenuItem("--- LICENSES ---", "License status and expiration dates."));
            foreach (LicenseRecord license in civ.Licenses)
                menu.AddItem(new UIMenuItem(license.Type, license.Status + " | Expires " + license.ExpirationDate.ToShortDateString()));

            menu.AddItem(new UIMenuItem("--- HISTORY SUMMARY ---", "Citation, warning, arrest, evidence, and court counts."));
            menu.AddItem(new UIMenuItem("Citations", civ.Citations.Count.ToString()));
            menu.AddItem(new UIMenuItem("Warnings", civ.Warnings.Count.ToString()));
            menu.AddItem(new UIMenuItem("Arrest Reports", civ.Arrests.Count.ToString()));
            menu.AddItem(new UIMenuItem("Evidence Records", civ.Evidence.Count.ToString()));
            menu.AddItem(new UIMenuItem("Court Cases", civ.CourtCases.Count.ToString()));
            menu.AddItem(new UIMenuItem("Warrants", civ.Warrants.Count.ToString()));

            menu.AddItem(new UIMenuItem("--- CITATION HISTORY ---", "All citation records."));
            foreach (CitationRecord c in civ.Citations)
                menu.AddItem(new UIMenuItem(c.Name, "$" + c.Fine.ToString() + " | " + c.Date.ToShortDateString() + " | " + Safe(c.Notes, "No notes")));

            menu.AddItem(new UIMenuItem("--- WARNING HISTORY ---", "All warning records."));
            foreach (WarningRecord w in civ.Warnings)
                menu.AddItem(new UIMenuItem(w.Name, w.SourceType + " | " + w.Date.ToShortDateString() + " | " + Safe(w.Notes, "No notes")));

            menu.AddItem(new UIMenuItem("--- ARREST REPORT HISTORY ---", "All arrest report records."));
            // Only the number of charges is shown for each arrest, not the charges themselves.
            foreach (ArrestRecord a in civ.Arrests)
                menu.AddItem(new UIMenuItem("Arrest Report", a.Charges.Count.ToString() + " charge(s) | " + a.Date.ToShortDateString() + " | " + Safe(a.Notes, "No notes")));

            UIMenuItem createCitation = new UIMenuItem("Create Citation", "Open Citation Builder for this subject.");
            UIMenuItem createWarning = new UIMenuItem("Create Warning", "Open Warning Builder for this subject.");
            UIMenuItem createArrest = new UIMenuItem("Create Arrest Report", "Open Arrest Report Builder for this subject.");
            UIMenuItem actions = new UIMenuItem("Traffic Stop Actions", "Ask questions, request documents, test, or search.");
            UIMenuItem close = new UIMenuItem("Close / Resume Game", "Close this profile menu.");

            menu.AddItem(createCitation);
            menu.AddItem(createWarning);
            menu.AddItem(createArrest);
            menu.AddItem(actions);
            menu.AddItem(close);

            // Each exit hides the menu and unpauses at once so the builder opens on a running
            // game. _pauseMenu stays set here and is cleared by the next Tick, which sees the menu
            // hidden and unpauses again harmlessly.
            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == createCitation)
                {
                    menu.Visible = false;
                    Game.IsPaused = false;
                    OpenCitationMenu();
                }

                if (item == createWarning)
                {
                    menu.Visible = false;
                    Game.IsPaused = false;
                    OpenWarningMenu();
                }

                if (item == createArrest)
                {
                    menu.Visible = false;
                    Game.IsPaused = false;
                    OpenArrestReportMenu();
                }

                if (item == actions)
                {
                    menu.Visible = false;
                    Game.IsPaused = false;
                    OpenTrafficStopActionsMenu();
                }

                if (item == close)
                {
                    menu.Visible = false;
                    Game.IsPaused = false;
                }
            });

            // Only a pausing caller records the menu in _pauseMenu; without pauseGame the menu
            // closes like any other, with no unpause step.
            menu.Visible = true;

            if (pauseGame)
            {
                Game.IsPaused = true;
                _pauseMenu = menu;
            }
        }

        /// <summary>
        /// The civilian is captured once when the menu is built, so tests and give actions keep
        /// targeting that subject even if the active civilian changes while the menu stays open.
        /// </summary>
        private void OpenTrafficStopActionsMenu()
        {
            CivilianProfile civ = GetActiveCivilian();
            UIMenu menu = new UIMenu("Traffic Stop", "ACTIONS / QUESTIONS / TESTS");
            _pool.Add(menu);

            // The questions form three levels: this menu lists categories, each category menu
            // lists its questions, and BindMenuToItem opens the bound child menu when its item is
            // selected.
            UIMenu questionMenu = new UIMenu("Questions", "DIALOGUE CATEGORIES");
            _pool.Add(questionMenu);

            UIMenuItem questions = new UIMenuItem("Questions", "Choose a dialogue category and question.");
            menu.AddItem(questions);
            menu.BindMenuToItem(questionMenu, questions);

            foreach (DialogueCategory category in _catalogs.Dialogue.Categories)
            {
                UIMenu categoryMenu = new UIMenu(category.Name, "SELECT QUESTION");
                _pool.Add(categoryMenu);

                UIMenuItem categoryItem = new UIMenuItem(category.Name, "Choose a question from " + category.Name + ".");
                questionMenu.AddItem(categoryItem);
                questionMenu.BindMenuToItem(categoryMenu, categoryItem);

                foreach (DialogueQuestion question in category.Questions)
                {
                    UIMenuItem questionItem = new UIMenuItem(question.Text, "Ask this question.");
                    categoryMenu.AddItem(questionItem);

                    // One handler is attached per question, so a category with five questions
                    // fires five handlers on every selection, and each acts only when the selected
                    // item is its own questionItem. In current C#, foreach variables are fresh per
                    // iteration, so each handler keeps its own question.
                    categoryMenu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
                    {
                        if (item == questionItem)
                        {
                            _trafficStops.AskSpecificQuestion(question);
                        }
                    });
                }
            }

            UIMenuItem stepOut = new UIMenuItem("Command: Step Out", "Order the driver out of the vehicle.");
            UIMenuItem followMe = new UIMenuItem("Command: Follow Me", "Order the subject to follow you.");
            UIMenuItem stopHere = new UIMenuItem("Command: Stop Here", "Order the subject to stop where they are.");
            UIMenuItem returnVehicle = new UIMenuItem("Command: Return To Vehicle", "Order the subject back into their vehicle.");
            UIMenuItem leaveScene = new UIMenuItem("Command: Leave Scene", "End the stop and release the driver.");

            // MANUAL TESTS.
            UIMenuItem frisk = new UIMenuItem("Frisk / Pat Down", "Search the subject.");
            UIMenuItem breath = new UIMenuItem("Breathalyzer", "Run breathalyzer and save result.");
            UIMenuItem swab = new UIMenuItem("Drug Swab", "Run drug swab and save result.");
            UIMenuItem vehicle = new UIMenuItem("Vehicle Search", "Search vehicle and save result.");

            UIMenuItem createCitation = new UIMenuItem("Create Citation", "Open Citation Builder.");
            UIMenuItem createWarning = new UIMenuItem("Create Warning", "Open Warning Builder.");
            UIMenuItem createArrest = new UIMenuItem("Create Arrest Report", "Open Arrest Report Builder.");
            UIMenuItem giveCitation = new UIMenuItem("Give Citation", "Hand the latest created citation to the subject.");
            UIMenuItem giveWarning = new UIMenuItem("Give Warning", "Give the latest created warning to the subject.");
            UIMenuItem jailWaypoint = new UIMenuItem("Set Jail Waypoint", "Set GPS route to the BCJF jail / booking area.");

            menu.AddItem(stepOut);
            menu.AddItem(followMe);
            menu.AddItem(stopHere);
            menu.AddItem(returnVehicle);
            menu.AddItem(leaveScene);
            menu.AddItem(frisk);
            menu.AddItem(breath);
            menu.AddItem(swab);
            menu.AddItem(vehicle);
            menu.AddItem(createCitation);
            menu.AddItem(createWarning);
            menu.AddItem(createArrest);
            menu.AddItem(giveCitation);
            menu.AddItem(giveWarning);
            menu.AddItem(jailWaypoint);

            // Commands go straight to the traffic-stop system and leave the menu open, except
            // Leave Scene, which also hides it because the stop has ended.
            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == stepOut) _trafficStops.StepOutOfVehicle();
                if (item == followMe) _trafficStops.FollowPlayer();
                if (item == stopHere) _trafficStops.StopHere();
                if (item == returnVehicle) _trafficStops.ReturnToVehicle();
                if (item == leaveScene)
                {
                    _trafficStops.LeaveScene();
                    menu.Visible = false;
                }

                // Results come from the random generators in InvestigationResults, and each
                // selection records a new evidence entry, so repeating a test adds another record.
                if (item == frisk) SaveEvidence(civ, "Frisk", InvestigationResults.RandomFriskResult());
                if (item == breath) SaveEvidence(civ, "Breathalyzer", InvestigationResults.RandomBreathalyzer());
                if (item == swab) SaveEvidence(civ, "Drug Swab", InvestigationResults.RandomDrugSwab());
                if (item == vehicle) SaveEvidence(civ, "Vehicle Search", InvestigationResults.RandomVehicleSearch());

                // Builder shortcuts go through CloseCurrentMenu so any pause and the pause owner
                // are cleared before the builder opens.
                if (item == createCitation)
                {
                    CloseCurrentMenu(menu);
                    OpenCitationMenu();
                }

                if (item == createWarning)
                {
                    CloseCurrentMenu(menu);
                    OpenWarningMenu();
                }

                if (item == createArrest)
                {
                    CloseCurrentMenu(menu);
                    OpenArrestReportMenu();
                }

                // These give the most recent existing record on the captured civilian; no record
                // is created here.
                if (item == giveCitation) GiveLatestCitation(civ);
                if (item == giveWarning) GiveLatestWarning(civ);
                if (item == jailWaypoint) SetJailWaypoint();
            });

            menu.Visible = true;
        }

        /// <summary>
        /// Each call starts a new CCWSession for the active civilian with officer id PLAYER, and
        /// the session lives in the submit handler's closure until Submit.
        /// </summary>
        private void OpenCitationMenu()
        {
            CivilianProfile civ = GetActiveCivilian();
            CCWSession session = new CCWSession { CivilianId = civ.Id, OfficerId = "PLAYER" };
            UIMenu menu = new UIMenu("Citations", "SELECT CITATIONS");
            _pool.Add(menu);

            foreach (CitationGroup group in _catalogs.Citations.Groups)
            {
                foreach (CitationItem item in group.Items)
                    menu.AddItem(new UIMenuCheckboxItem(item.Name + " ($" + item.Fine + ")", false, group.Name));
            }

            UIMenuCheckboxItem noticeToAppear = new UIMenuCheckboxItem("Notice To Appear", false, "Require court appearance.");
            UIMenuItem toWarning = new UIMenuItem("Go To Warning Builder", "Keep this session and open warnings after submitting separately.");
            UIMenuItem toArrest = new UIMenuItem("Go To Arrest Report Builder", "Open arrest report builder.");
            UIMenuItem submit = new UIMenuItem("Submit Citations", "Submit selected citations.");
            menu.AddItem(noticeToAppear);
            menu.AddItem(toWarning);
            menu.AddItem(toArrest);
            menu.AddItem(submit);

            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == toWarning)
                {
                    CloseCurrentMenu(menu);
                    OpenWarningMenu();
                }

                if (item == toArrest)
                {
                    CloseCurrentMenu(menu);
                    OpenArrestReportMenu();
                }

                // Navigation items also reach this line and return here; only Submit goes on.
                if (item != submit) return;

                // The notice flag is passed to the session before records are gathered, and is
                // also copied onto each record below.
                session.SyncNoticeToAppear(noticeToAppear.Checked);

                foreach (UIMenuItem menuItem in menu.MenuItems)
                {
                    UIMenuCheckboxItem checkbox = menuItem as UIMenuCheckboxItem;
                    // The notice checkbox is a UIMenuCheckboxItem too, so it has to be excluded by
                    // reference or it would be turned into a citation.
                    if (checkbox != null && checkbox.Checked && checkbox != noticeToAppear)
                    {
                        // Example: a checked label 'Speeding ($150)' with description 'Moving'
                        // gives Name 'Speeding', Fine 150 and Group 'Moving'.
                        session.Citations.Add(new CitationRecord
                        {
                            Group = checkbox.Description,
                            Name = StripFine(checkbox.Text),
                            Fine = ExtractFine(checkbox.Text),
                            OfficerId = "PLAYER",
                            Notes = "Submitted through BCJF Citation Builder.",
                            NoticeToAppear = noticeToAppear.Checked
                        });
                    }
                }

                // A new submission service is built over the shared database, court and radio for
                // each submit, and the menu hides only after Submit returns.
                new CCWSubmissionService(_db, _court, _radio).Submit(session);
                menu.Visible = false;
            });

            menu.Visible = true;
        }

        /// <summary>
        /// Warnings can come from both the citation and the charge lists of the warnings catalog;
        /// each checkbox description tags its source as 'Type|Group'.
        /// </summary>
        private void OpenWarningMenu()
        {
            CivilianProfile civ = GetActiveCivilian();
            CCWSession session = new CCWSession { CivilianId = civ.Id, OfficerId = "PLAYER" };
            UIMenu menu = new UIMenu("Warnings", "SELECT WARNINGS");
            _pool.Add(menu);

            foreach (CitationGroup group in _catalogs.Warnings.CitationGroups)
            {
                foreach (CitationItem item in group.Items)
                    menu.AddItem(new UIMenuCheckboxItem(item.Name, false, "Citation|" + group.Name));
            }

            foreach (ChargeGroup group in _catalogs.Warnings.ChargeGroups)
            {
                foreach (ChargeItem item in group.Items)
                    menu.AddItem(new UIMenuCheckboxItem(item.Name, false, "Charge|" + group.Name));
            }

            UIMenuCheckboxItem noticeToAppear = new UIMenuCheckboxItem("Notice To Appear", false, "Require court appearance.");
            UIMenuItem toCitation = new UIMenuItem("Go To Citation Builder", "Open citation builder.");
            UIMenuItem toArrest = new UIMenuItem("Go To Arrest Report Builder", "Open arrest report builder.");
            UIMenuItem submit = new UIMenuItem("Submit Warnings", "Submit selected warnings.");
            menu.AddItem(noticeToAppear);
            menu.AddItem(toCitation);
            menu.AddItem(toArrest);
            menu.AddItem(submit);

            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == toCitation)
                {
                    CloseCurrentMenu(menu);
                    OpenCitationMenu();
                }

                if (item == toArrest)
                {
                    CloseCurrentMenu(menu);
                    OpenArrestReportMenu();
                }

                if (item != submit) return;

                session.SyncNoticeToAppear(noticeToAppear.Checked);

                foreach (UIMenuItem menuItem in menu.MenuItems)
                {
                    UIMenuCheckboxItem checkbox = menuItem as UIMenuCheckboxItem;
                    if (checkbox != null && checkbox.Checked && checkbox != noticeToAppear)
                    {
                        // Splitting 'Charge|Felonies' gives SourceType 'Charge' and Group
                        // 'Felonies'; a description with no separator keeps the whole text as
                        // SourceType and uses 'General' as the group.
                        string[] parts = checkbox.Description.Split('|');
                        session.Warnings.Add(new WarningRecord
                        {
                            SourceType = parts[0],
                            Group = parts.Length > 1 ? parts[1] : "General",
                            Name = checkbox.Text,
                            OfficerId = "PLAYER",
                            Notes = "Submitted through BCJF Warning Builder.",
                            NoticeToAppear = noticeToAppear.Checked
                        });
                    }
                }

                new CCWSubmissionService(_db, _court, _radio).Submit(session);
                menu.Visible = false;
            });

            menu.Visible = true;
        }

        /// <summary>
        /// Sentencing limits are not in the label, so a dictionary keyed by checkbox maps each one
        /// back to its catalog ChargeItem for submit.
        /// </summary>
        private void OpenArrestReportMenu()
        {
            CivilianProfile civ = GetActiveCivilian();
            CCWSession session = new CCWSession { CivilianId = civ.Id, OfficerId = "PLAYER" };
            UIMenu menu = new UIMenu("Arrest Report", "SELECT CHARGES");
            _pool.Add(menu);
            Dictionary<UIMenuItem, ChargeItem> chargeItems = new Dictionary<UIMenuItem, ChargeItem>();

            foreach (ChargeGroup group in _catalogs.Charges.Groups)
            {
                foreach (ChargeItem item in group.Items)
                {
                    // The label carries TotalFine, and ExtractFine later reads that number back as
                    // the record's Fine.
                    UIMenuCheckboxItem checkbox = new UIMenuCheckboxItem(item.Name + " ($" + item.TotalFine + ")", false, group.Name);
                    chargeItems[checkbox] = item;
                    menu.AddItem(checkbox);
                }
            }

            UIMenuCheckboxItem noticeToAppear = new UIMenuCheckboxItem("Notice To Appear", false, "Require court appearance.");
            UIMenuItem toCitation = new UIMenuItem("Go To Citation Builder", "Open citation builder.");
            UIMenuItem toWarning = new UIMenuItem("Go To Warning Builder", "Open warning builder.");
            UIMenuItem submit = new UIMenuItem("Submit Arrest Report", "Submit selected charges to court.");
            menu.AddItem(noticeToAppear);
            menu.AddItem(toCitation);
            menu.AddItem(toWarning);
            menu.AddItem(submit);

            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == toCitation)
                {
                    CloseCurrentMenu(menu);
                    OpenCitationMenu();
                }

                if (item == toWarning)
                {
                    CloseCurrentMenu(menu);
                    OpenWarningMenu();
                }

                if (item != submit) return;

                session.SyncNoticeToAppear(noticeToAppear.Checked);

                foreach (UIMenuItem menuItem in menu.MenuItems)
                {
                    UIMenuCheckboxItem checkbox = menuItem as UIMenuCheckboxItem;
                    // Excluding the notice checkbox also keeps the dictionary lookups below from
                    // failing, because it was never added to chargeItems.
                    if (checkbox != null && checkbox.Checked && checkbox != noticeToAppear)
                    {
                        session.ArrestReport.Charges.Add(new ChargeRecord
                        {
                            Group = checkbox.Description,
                            Name = StripFine(checkbox.Text),
                            Fine = ExtractFine(checkbox.Text),
                            MinMonths = chargeItems[checkbox].MinMonths,
                            MaxMonths = chargeItems[checkbox].MaxMonths,
                            MinYears = chargeItems[checkbox].MinYears,
                            MaxYears = chargeItems[checkbox].MaxYears
                        });
                    }
                }

                // Officer id and notes are set on the report itself after the charges are
                // gathered.
                session.ArrestReport.OfficerId = "PLAYER";
                session.ArrestReport.Notes = "Submitted through BCJF Arrest Report Builder.";
                new CCWSubmissionService(_db, _court, _radio).Submit(session);
                menu.Visible = false;
            });

            menu.Visible = true;
        }

        /// <summary>
        /// Lists every stored court case with no selection handler, so this menu is read-only.
        /// </summary>
        private void OpenCourtMenu()
        {
            UIMenu menu = new UIMenu("Court", "PENDING / FINALIZED CASES");
            _pool.Add(menu);

            foreach (CourtCase c in _db.Court.Cases)
            {
                CivilianProfile civ = _db.GetById(c.CivilianId);
                // Falls back to the raw CivilianId when the profile lookup returns null.
                menu.AddItem(new UIMenuItem(civ != null ? civ.FullName : c.CivilianId,
                    "Status: " + c.Status + " | Verdict: " + c.Verdict + " | Jail Days: " + c.JailDays + " | License: " + c.LicenseAction));
            }

            menu.Visible = true;
        }

        /// <summary>
        /// Offers the same four tests as the action menu, against the civilian captured when the
        /// menu is built.
        /// </summary>
        private void OpenInvestigationMenu()
        {
            CivilianProfile civ = GetActiveCivilian();
            UIMenu menu = new UIMenu("Investigation", civ.FullName.ToUpper());
            _pool.Add(menu);

            UIMenuItem frisk = new UIMenuItem("Frisk / Pat Down", "Search the person.");
            UIMenuItem breath = new UIMenuItem("Breathalyzer", "Check alcohol level.");
            UIMenuItem swab = new UIMenuItem("Drug Swab", "Check drug results.");
            UIMenuItem vehicle = new UIMenuItem("Vehicle Search", "Search the vehicle.");
            menu.AddItem(frisk);
            menu.AddItem(breath);
            menu.AddItem(swab);
            menu.AddItem(vehicle);

            menu.OnItemSelect += new ItemSelectEvent(delegate(UIMenu sender, UIMenuItem item, int index)
            {
                if (item == frisk) SaveEvidence(civ, "Frisk", InvestigationResults.RandomFriskResult());
                if (item == breath) SaveEvidence(civ, "Breathalyzer", InvestigationResults.RandomBreathalyzer());
                if (item == swab) SaveEvidence(civ, "Drug Swab", InvestigationResults.RandomDrugSwab());
                if (item == vehicle) SaveEvidence(civ, "Vehicle Search", InvestigationResults.RandomVehicleSearch());
            });

            menu.Visible = true;
        }

        /// <summary>
        /// Gives the last citation in the civilian's list; with none, only a radio message is sent
        /// and no animation plays.
        /// </summary>
        private void GiveLatestCitation(CivilianProfile civ)
        {
            if (civ == null || civ.Citations.Count == 0)
            {
                _radio.Push("No created citation is available to give.");
                return;
            }

            CitationRecord latest = civ.Citations[civ.Citations.Count - 1];
            PlayPaperworkAnimation();
            Game.DisplayNotification("~b~BCJF~s~ Citation given to " + civ.FullName + "\n" + latest.Name + " | $" + latest.Fine);
            _radio.Push("Citation handed to " + civ.FullName + ": " + latest.Name + ".");
        }

        /// <summary>
        /// Same flow as GiveLatestCitation, over the warning list and without a fine in the
        /// messages.
        /// </summary>
        private void GiveLatestWarning(CivilianProfile civ)
        {
            if (civ == null || civ.Warnings.Count == 0)
            {
                _radio.Push("No created warning is available to give.");
                return;
            }

            WarningRecord latest = civ.Warnings[civ.Warnings.Count - 1];
            PlayPaperworkAnimation();
            Game.DisplayNotification("~b~BCJF~s~ Warning given to " + civ.FullName + "\n" + latest.Name);
            _radio.Push("Warning handed to " + civ.FullName + ": " + latest.Name + ".");
        }

        /// <summary>
        /// Starts the clipboard scenario on the player, then a separate fiber waits 1.5 seconds and
        /// clears the player's tasks; the sleep runs on that fiber, so the caller's tick is not
        /// held up. Native failures are swallowed, so a failed animation never stops the give
        /// messages.
        /// </summary>
        private void PlayPaperworkAnimation()
        {
            try
            {
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Game.LocalPlayer.Character, "WORLD_HUMAN_CLIPBOARD", 2000, true);
                GameFiber.StartNew(delegate()
                {
                    GameFiber.Sleep(1500);
                    try { NativeFunction.Natives.CLEAR_PED_TASKS(Game.LocalPlayer.Character); }
                    catch { }
                });
            }
            catch { }
        }

        private void SetJailWaypoint()
        {
            // Zero on both axes is treated as unset, so no waypoint is placed and the radio says
            // why.
            if (BCJFJailLocations.MugshotMarkerX == 0f && BCJFJailLocations.MugshotMarkerY == 0f)
            {
                _radio.Push("Jail waypoint is not ready. Add real BCJF jail coordinates first.");
                return;
            }

            // Only X and Y are passed; the native sets the map waypoint at that position.
            NativeFunction.Natives.SET_NEW_WAYPOINT(BCJFJailLocations.MugshotMarkerX, BCJFJailLocations.MugshotMarkerY);
            Game.DisplayNotification("~b~BCJF~s~ Jail / booking waypoint set.");
            _radio.Push("Waypoint set to BCJF jail / booking area.");
        }

        /// <summary>
        /// Each test result is stored against the given profile, goes into the evidence case and is
        /// also read out over the radio.
        /// </summary>
        private void SaveEvidence(CivilianProfile civ, string type, string result)
        {
            // Records use officer id PLAYER, the same id the builders use.
            _evidence.AddEvidence(civ, type, result, "PLAYER");
            _evidenceBox.RegisterEvidence(civ);
            _radio.Push(type + " result: " + result);
        }

        /// <summary>
        /// Case-insensitive substring match that returns the first hit; a null Type is skipped
        /// instead of throwing. Example: 'Concealed Carry' lowercases to 'concealed carry' and
        /// matches on 'concealed'. Returns null when nothing matches, which the profile shows as
        /// 'No'.
        /// </summary>
        private LicenseRecord GetGunLicense(CivilianProfile civ)
        {
            foreach (LicenseRecord license in civ.Licenses)
            {
                if (license.Type == null) continue;
                string t = license.Type.ToLower();
                if (t.Contains("weapon") || t.Contains("firearm") || t.Contains("concealed")) return license;
            }
            return null;
        }

        /// <summary>
        /// Treats null, empty and whitespace-only strings alike.
        /// </summary>
        private string Safe(string value, string fallback)
        {
            return string.IsNullOrWhiteSpace(value) ? fallback : value;
        }

        /// <summary>
        /// Case-insensitive, so 'f9' and 'F9' both give Keys.F9; a null, empty or unknown name
        /// makes Enum.Parse throw and the fallback is returned. Enum.Parse also accepts numeric
        /// strings as raw key values.
        /// </summary>
        private Keys ParseKey(string value, Keys fallback)
        {
            try { return (Keys)Enum.Parse(typeof(Keys), value, true); }
            catch { return fallback; }
        }

        /// <summary>
        /// Cuts at the last ' ($', so 'Speeding ($150)' becomes 'Speeding', and a name with an
        /// earlier ' ($' of its own keeps it; text without the marker comes back unchanged.
        /// </summary>
        private string StripFine(string text)
        {
            int index = text.LastIndexOf(" ($");
            return index > -1 ? text.Substring(0, index) : text;
        }

        /// <summary>
        /// Used when one menu hands off to another: it hides the menu, undoes any pause, and
        /// forgets the pause owner so Tick does not act on it later.
        /// </summary>
        private void CloseCurrentMenu(UIMenu menu)
        {
            if (menu != null) menu.Visible = false;
            Game.IsPaused = false;
            _pauseMenu = null;
        }

        /// <summary>
        /// Takes the text between the last '$' and the last ')': for 'Speeding ($150)' that is
        /// '150', giving 150. Returns 0 when either mark is missing, when the text between them is
        /// not an integer, or when ')' comes before '$' and Substring throws.
        /// </summary>
        private int ExtractFine(string text)
        {
            try
            {
                int dollarIndex = text.LastIndexOf("$");
                int endIndex = text.LastIndexOf(")");
                if (dollarIndex == -1 || endIndex == -1) return 0;
                string fine = text.Substring(dollarIndex + 1, endIndex - dollarIndex - 1);
                int value;
                return int.TryParse(fine, out value) ? value : 0;
            }
            catch { return 0; }
        }
    }
}
