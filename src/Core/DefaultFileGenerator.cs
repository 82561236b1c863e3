/*
 * Creates four XML data files from built-in text: citations with fines, criminal charges with
 * sentencing attributes, zero-fine warnings, and traffic-stop dialogue. Each file is written only
 * when nothing exists at its target path. The text lives in static readonly strings that pass
 * unchanged into File.WriteAllText, so the file on disk matches the verbatim text below, including
 * its line breaks, indentation and XML comments. Target paths come from the BCJFPaths argument,
 * and each generated file is reported once through BCJFLogger.Info. Existing files are skipped, so
 * user edits survive repeated calls, and deleting one file then calling again restores only that
 * file.
 */
using System.IO;
using BCJusticeFramework.Services;

namespace BCJusticeFramework.Core
{
    /// <summary>
    /// Holds no state other than four immutable strings, so EnsureDefaultFiles needs no setup and
    /// can be called any number of times. Being static, the class has no instances, and its field
    /// initializers have run before the method first reads them. Nothing here parses or validates
    /// the XML. A mistyped tag or attribute in one of the strings is written to disk exactly as
    /// typed and only shows up when the written text is parsed. Any edit to a string should
    /// therefore be checked as well-formed XML before it ships.
    /// </summary>
    public static class DefaultFileGenerator
    {
        /// <summary>
        /// Default citation list. The @ verbatim string writes each literal quote as a doubled
        /// quote ("") and keeps line breaks as typed. It starts directly with the XML declaration,
        /// which conforming parsers accept only at the very start of a document, so adding even a
        /// newline before it would break parsing of the written file. Layout: the root
        /// BCJFCitations holds CitationGroup elements with a name, and each group holds Citation
        /// elements with name and a whole-number fine, for example Running a Red Light at fine 200.
        /// &amp;#x27; is an XML character reference that the parser turns into an apostrophe.
        /// </summary>
        private static readonly string DefaultCitationsXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<BCJFCitations>
  <!-- SPEEDING -->
  <CitationGroup name=""Speeding"">
    <Citation name=""Speeding (Neighborhood 35-39 mph)"" fine=""150""/>
    <Citation name=""Speeding (Neighborhood 40-44 mph)"" fine=""250""/>
    <Citation name=""Speeding (Neighborhood 45-49 mph)"" fine=""400""/>
    <Citation name=""Speeding (Neighborhood 50+ mph)"" fine=""700""/>
    <Citation name=""Speeding (City 55-59 mph)"" fine=""180""/>
    <Citation name=""Speeding (City 60-64 mph)"" fine=""300""/>
    <Citation name=""Speeding (City 65-74 mph)"" fine=""500""/>
    <Citation name=""Speeding (City 75+ mph)"" fine=""900""/>
    <Citation name=""Speeding (Highway 70-74 mph)"" fine=""140""/>
    <Citation name=""Speeding (Highway 75-79 mph)"" fine=""220""/>
    <Citation name=""Speeding (Highway 80-89 mph)"" fine=""350""/>
    <Citation name=""Speeding (Highway 90-99 mph)"" fine=""700""/>
    <Citation name=""Excessive Speed (Highway 100+ mph)"" fine=""1200""/>
    <Citation name=""Speeding in School Zone (Any Amount)"" fine=""600""/>
    <Citation name=""Speeding in Construction Zone (Any Amount)"" fine=""250""/>
    <Citation name=""Speeding Near Traffic Stop"" fine=""400""/>
  </CitationGroup>

  <!-- TRAFFIC STOP SAFETY / MOVE OVER -->
  <CitationGroup name=""Traffic Stop Safety / Move Over"">
    <Citation name=""Failure to Slow Down for Traffic Stop"" fine=""300""/>
    <Citation name=""Failure to Move Over for Emergency Vehicle"" fine=""350""/>
    <Citation name=""Unsafe Passing of Traffic Stop Scene"" fine=""400""/>
    <Citation name=""Passing Emergency Scene Too Closely"" fine=""300""/>
    <Citation name=""Failure to Reduce Speed Near Roadside Officer"" fine=""350""/>
    <Citation name=""Interfering with Traffic Stop Safety Zone"" fine=""500""/>
  </CitationGroup>

  <!-- MOVING VIOLATIONS -->
  <CitationGroup name=""Moving Violations"">
    <Citation name=""Running a Red Light"" fine=""200""/>
    <Citation name=""Running a Stop Sign"" fine=""180""/>
    <Citation name=""Rolling Stop (California Stop)"" fine=""140""/>
    <Citation name=""Failure to Yield - Intersection"" fine=""160""/>
    <Citation name=""Failure to Signal Lane Change"" fine=""110""/>
    <Citation name=""Improper U-Turn"" fine=""110""/>
    <Citation name=""Following Too Closely (Tailgating)"" fine=""180""/>
    <Citation name=""Illegal Passing"" fine=""180""/>
    <Citation name=""Blocking Intersection"" fine=""180""/>
    <Citation name=""Driving on Sidewalk"" fine=""300""/>
    <Citation name=""Improper Use of Roadway"" fine=""180""/>
    <Citation name=""Failure to Maintain Lane"" fine=""150""/>
    <Citation name=""Unsafe Lane Change"" fine=""160""/>
    <Citation name=""Failure to Obey Traffic Signal"" fine=""200""/>
    <Citation name=""Failure to Yield to Emergency Vehicle"" fine=""300""/>
    <Citation name=""Driving Too Fast for Conditions"" fine=""180""/>
    <Citation name=""Impeding Traffic Flow"" fine=""120""/>
    <Citation name=""Improper Turn"" fine=""140""/>
    <Citation name=""Wrong Way Driving"" fine=""450""/>
    <Citation name=""Unsafe Merge"" fine=""160""/>
    <Citation name=""Failure to Stop at Railroad Crossing"" fine=""350""/>
  </CitationGroup>

  <!-- TRAFFIC COLLISION -->
  <CitationGroup name=""Traffic Collision"">
    <Citation name=""At-Fault Accident"" fine=""200""/>
    <Citation name=""Failure to Control Vehicle"" fine=""180""/>
    <Citation name=""Unsafe Backing"" fine=""150""/>
    <Citation name=""Minor Collision - Improper Lane Change"" fine=""220""/>
    <Citation name=""Collision Caused by Unsafe Speed"" fine=""300""/>
    <Citation name=""Collision Caused by Following Too Closely"" fine=""250""/>
    <Citation name=""Failure to Exchange Information"" fine=""350""/>
    <Citation name=""Blocking Roadway After Collision"" fine=""150""/>
  </CitationGroup>

  <!-- EQUIPMENT -->
  <CitationGroup name=""Equipment"">
    <Citation name=""Broken Headlight"" fine=""80""/>
    <Citation name=""Broken Taillight"" fine=""80""/>
    <Citation name=""No Headlights at Night"" fine=""160""/>
    <Citation name=""Illegal Window Tint (Front)"" fine=""200""/>
    <Citation name=""Illegal Window Tint (Sides / Rear)"" fine=""150""/>
    <Citation name=""No Rear License Plate"" fine=""200""/>
    <Citation name=""No Front License Plate"" fine=""100""/>
    <Citation name=""Obstructed License Plate"" fine=""150""/>
    <Citation name=""Illegal Underglow Lighting"" fine=""120""/>
    <Citation name=""Modified Exhaust (Too Loud)"" fine=""150""/>
    <Citation name=""No Seatbelt"" fine=""100""/>
    <Citation name=""Child Not in Proper Restraint"" fine=""250""/>
    <Citation name=""Driving Without Mirrors"" fine=""120""/>
    <Citation name=""Cracked Windshield Obstructing View"" fine=""120""/>
    <Citation name=""Bald Tires"" fine=""180""/>
    <Citation name=""Defective Brake Lights"" fine=""120""/>
    <Citation name=""Defective Turn Signals"" fine=""100""/>
    <Citation name=""Unroadworthy Vehicle"" fine=""300""/>
    <Citation name=""Improper Vehicle Lighting"" fine=""120""/>
  </CitationGroup>

  <!-- DOCUMENTATION -->
  <CitationGroup name=""Documentation"">
    <Citation name=""Expired Driver&#x27;s License"" fine=""250""/>
    <Citation name=""No Driver&#x27;s License"" fine=""500""/>
    <Citation name=""Expired Registration"" fine=""180""/>
    <Citation name=""No Proof of Insurance"" fine=""450""/>
    <Citation name=""Expired Insurance"" fine=""250""/>
    <Citation name=""Failure to Provide Required Documents"" fine=""300""/>
    <Citation name=""Failure to Update Address on License"" fine=""120""/>
    <Citation name=""Invalid Registration Sticker"" fine=""180""/>
    <Citation name=""Operating Unregistered Vehicle"" fine=""350""/>
    <Citation name=""Failure to Carry Driver License"" fine=""150""/>
  </CitationGroup>

  <!-- PEDESTRIAN -->
  <CitationGroup name=""Pedestrian"">
    <Citation name=""Jaywalking"" fine=""80""/>
    <Citation name=""Crossing Outside Crosswalk"" fine=""100""/>
    <Citation name=""Walking in Roadway / Blocking Traffic"" fine=""150""/>
    <Citation name=""Public Intoxication in Roadway"" fine=""250""/>
    <Citation name=""Obstructing Sidewalk"" fine=""100""/>
    <Citation name=""Entering Roadway Unsafely"" fine=""120""/>
    <Citation name=""Ignoring Pedestrian Signal"" fine=""90""/>
  </CitationGroup>

  <!-- PUBLIC VIOLATIONS -->
  <CitationGroup name=""Public Violations"">
    <Citation name=""Animal Cruelty"" fine=""300""/>
    <Citation name=""Disorderly Conduct"" fine=""800""/>
    <Citation name=""Graffiti"" fine=""1000""/>
    <Citation name=""Illegal Camping"" fine=""1000""/>
    <Citation name=""Illegal Protesting"" fine=""1000""/>
    <Citation name=""Indecent Exposure"" fine=""1000""/>
    <Citation name=""Littering"" fine=""1000""/>
    <Citation name=""Loitering"" fine=""100""/>
    <Citation name=""Mischief"" fine=""3500""/>
    <Citation name=""Public Urination"" fine=""1000""/>
    <Citation name=""Reckless Endangerment"" fine=""300""/>
    <Citation name=""Smoking Violation"" fine=""150""/>
    <Citation name=""Trespassing"" fine=""1000""/>
    <Citation name=""Noise Complaint Violation"" fine=""250""/>
    <Citation name=""Open Container in Public"" fine=""200""/>
    <Citation name=""Public Disturbance"" fine=""300""/>
    <Citation name=""Failure to Disperse"" fine=""400""/>
  </CitationGroup>

  <!-- PARKING VIOLATIONS -->
  <CitationGroup name=""Parking Violations"">
    <Citation name=""Double-Parking"" fine=""85""/>
    <Citation name=""Parking in front of Fire Hydrant"" fine=""150""/>
    <Citation name=""Parking on Sidewalk"" fine=""90""/>
    <Citation name=""Parking Blocking Driveway"" fine=""100""/>
    <Citation name=""Parking on Crosswalk"" fine=""100""/>
    <Citation name=""Parking in Disabled Spot"" fine=""495""/>
    <Citation name=""Parking in No Parking Zone"" fine=""120""/>
    <Citation name=""Parking Facing Wrong Direction"" fine=""80""/>
    <Citation name=""Expired Parking Meter"" fine=""65""/>
    <Citation name=""Abandoned Vehicle"" fine=""300""/>
    <Citation name=""Parking in Emergency Lane"" fine=""250""/>
  </CitationGroup>

  <!-- AGGRESSIVE DRIVING -->
  <CitationGroup name=""Aggressive Driving"">
    <Citation name=""Aggressive Driving"" fine=""300""/>
    <Citation name=""Road Rage / Aggressive Behavior"" fine=""500""/>
    <Citation name=""Unsafe Speed for Conditions (Weather)"" fine=""200""/>
    <Citation name=""Cutting Off Vehicle"" fine=""250""/>
    <Citation name=""Brake Checking"" fine=""350""/>
    <Citation name=""Unsafe Weaving Through Traffic"" fine=""350""/>
    <Citation name=""Unsafe Passing on Shoulder"" fine=""300""/>
  </CitationGroup>

  <!-- DISTRACTED DRIVING -->
  <CitationGroup name=""Distracted Driving"">
    <Citation name=""Using Phone While Driving"" fine=""150""/>
    <Citation name=""Texting While Driving"" fine=""250""/>
    <Citation name=""Watching Video While Driving"" fine=""400""/>
    <Citation name=""Distracted Driving - Device in Hand"" fine=""200""/>
    <Citation name=""Distracted Driving - Eating / Object Handling"" fine=""120""/>
    <Citation name=""Distracted Driving - Looking Away From Roadway"" fine=""150""/>
  </CitationGroup>

  <!-- COMMERCIAL VIOLATIONS -->
  <CitationGroup name=""Commercial Violations"">
    <Citation name=""Overweight Vehicle"" fine=""500""/>
    <Citation name=""Improper Cargo Securing"" fine=""400""/>
    <Citation name=""Unsafe Commercial Operation"" fine=""600""/>
    <Citation name=""Commercial Vehicle Logbook Violation"" fine=""350""/>
    <Citation name=""Commercial Vehicle Equipment Violation"" fine=""450""/>
    <Citation name=""Operating Commercial Vehicle Without Permit"" fine=""600""/>
    <Citation name=""Unsafe Trailer Connection"" fine=""500""/>
  </CitationGroup>

  <!-- SCHOOL / SAFETY -->
  <CitationGroup name=""School / Safety"">
    <Citation name=""Failure to Stop for School Bus"" fine=""500""/>
    <Citation name=""Child Endangerment (Vehicle)"" fine=""600""/>
    <Citation name=""Speeding Near School Zone"" fine=""500""/>
    <Citation name=""Unsafe Drop-Off / Pickup"" fine=""180""/>
    <Citation name=""Failure to Yield to Crossing Guard"" fine=""350""/>
    <Citation name=""Passing in School Zone"" fine=""300""/>
  </CitationGroup>

</BCJFCitations>";

        /// <summary>
        /// Default charge list: the root BCJFCharges holds ChargeGroup elements, and each group
        /// holds Charge elements. The entries here do not share one attribute set. Reckless Driving
        /// has traffic="true", fine 1500, susp_chance 50, min_susp 3 to max_susp 12,
        /// probation_chance 60 and months 3 to 12. Drug Trafficking has the same fine and months
        /// but no traffic or susp attributes. Petty Theft has fine 1000 with months 3 to 6. Assault
        /// uses fine_k 5 with years 1 to 5, and Kidnapping uses fine_k 10, probation_chance 0 and
        /// years 5 to 20. In every min and max pair written here, the min does not exceed the max.
        /// </summary>
        private static readonly string DefaultChargesXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<BCJFCharges>
  <!-- TRAFFIC - CRIMINAL -->
  <ChargeGroup name=""Traffic - Criminal"">
    <Charge name=""Driving Under the Influence"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Alcohol (Impaired Driving)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Drug Influence (Narcotics in System)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Combined Alcohol and Drugs"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Under 21 (Zero Tolerance Violation)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Causing Property Damage"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Causing Injury to Another Person"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""DUI - Causing Fatality (Vehicular Manslaughter)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Driving with Suspended License"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Driving with Revoked License"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Driving While License Suspended (DUI Related)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Evading Police (Vehicle)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Felony Evading (High Speed + Reckless)"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Reckless Driving"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Reckless Endangerment (Vehicle)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Criminal Failure to Move Over / Slow Down"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Failure to Yield to Emergency Vehicle"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Street Racing"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Exhibition of Speed"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Vehicular Assault"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Vehicular Manslaughter (Negligence)"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Leaving the Scene of an Accident (Injury)"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Fraudulent Insurance Information"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
  </ChargeGroup>

  <!-- RESISTING / OBSTRUCTION -->
  <ChargeGroup name=""Resisting / Obstruction"">
    <Charge name=""Resisting Arrest (Physical)"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Resisting Arrest (Verbal Non-Compliance)"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Obstruction of Justice"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Interfering with an Officer"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Fleeing from Police (On Foot)"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Failure to Comply with Lawful Order"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Providing False Identification"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Refusal to Exit Vehicle"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Tampering with Evidence"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Obstructing an Emergency Scene"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
  </ChargeGroup>

  <!-- VIOLENCE -->
  <ChargeGroup name=""Violence"">
    <Charge name=""Assault"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Assault on an Officer"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Battery"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Battery on an Officer"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Domestic Violence"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Kidnapping"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Hostage Taking"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Criminal Threats"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Aggravated Assault"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Attempted Murder"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
  </ChargeGroup>

  <!-- WEAPONS -->
  <ChargeGroup name=""Weapons"">
    <Charge name=""Illegal Possession of Knife"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Illegal Possession of Firearm"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Brandishing Weapon in Public"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Pointing Firearm at Officer"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Possession of Explosives"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Possession of RPG / Heavy Weapon"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Possession of Stolen Firearm"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Unregistered Firearm"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Felon in Possession of Firearm"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Discharging Firearm in City Limits"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Concealed Weapon Without Permit"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Possession of Ammunition by Prohibited Person"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
  </ChargeGroup>

  <!-- DRUGS / NARCOTICS -->
  <ChargeGroup name=""Drugs / Narcotics"">
    <Charge name=""Possession of Marijuana"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession of Cocaine"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession of Methamphetamine"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession of Heroin"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession with Intent to Distribute"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Drug Trafficking"" fine=""1500"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Drug Manufacturing / Distribution Operation"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession of Drug Paraphernalia"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Open Container of Drugs in Vehicle"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Possession of Prescription Pills Without Prescription"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Drug Sales Near School Zone"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
  </ChargeGroup>

  <!-- THEFT / PROPERTY -->
  <ChargeGroup name=""Theft / Property"">
    <Charge name=""Petty Theft"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Grand Theft"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Grand Theft Auto"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Burglary"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Armed Robbery"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Robbery"" fine_k=""10"" probation_chance=""0"" min_years=""5"" max_years=""20""/>
    <Charge name=""Shoplifting"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Possession of Stolen Property"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Vandalism"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Destruction of Property"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Fraud / False Documents"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
    <Charge name=""Identity Theft"" fine_k=""5"" probation_chance=""20"" min_years=""1"" max_years=""5""/>
  </ChargeGroup>

  <!-- TRAFFIC - ADDITIONAL CRIMINAL -->
  <ChargeGroup name=""Traffic - Additional Criminal"">
    <Charge name=""Hit and Run (Property Damage)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Hit and Run (No Injury)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Driving Without Insurance (Repeat Offense)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Driving Without License (Repeat Offense)"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Operating Stolen Vehicle Plates"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
    <Charge name=""Felony Reckless Driving Causing Injury"" traffic=""true"" fine=""1500"" susp_chance=""50"" min_susp=""3"" max_susp=""12"" probation_chance=""60"" min_months=""3"" max_months=""12""/>
  </ChargeGroup>

  <!-- COURT / WARRANT -->
  <ChargeGroup name=""Court / Warrant"">
    <Charge name=""Bench Warrant"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Failure to Appear in Court"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Violation of Probation"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Violation of Parole"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Outstanding Arrest Warrant"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
  </ChargeGroup>

  <!-- PUBLIC ORDER -->
  <ChargeGroup name=""Public Order"">
    <Charge name=""Public Intoxication"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Disorderly Conduct - Criminal"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Criminal Trespass"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Unlawful Assembly"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
    <Charge name=""Disturbing the Peace"" fine=""1000"" probation_chance=""50"" min_months=""3"" max_months=""6""/>
  </ChargeGroup>

</BCJFCharges>";

        /// <summary>
        /// Default warning list under the root BCJFWarnings. Each CitationWarningGroup reuses a
        /// citation group name and holds Citation elements, and each ChargeWarningGroup reuses a
        /// charge group name and holds Charge elements. Every entry is named after a citation or
        /// charge from the two strings above, with "Warning - " added in front. Each entry has only
        /// a name and fine="0", with no traffic, susp, probation or term attributes. The two lists
        /// match only because the text was written that way. Adding, removing or renaming an entry
        /// in DefaultCitationsXml or DefaultChargesXml does not change this string, so both must be
        /// edited together to stay aligned.
        /// </summary>
        private static readonly string DefaultWarningsXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<BCJFWarnings>
  <!-- Citation warnings mirror citations.xml. -->
  <CitationWarningGroup name=""Speeding"">
    <Citation name=""Warning - Speeding (Neighborhood 35-39 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Neighborhood 40-44 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Neighborhood 45-49 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Neighborhood 50+ mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (City 55-59 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (City 60-64 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (City 65-74 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (City 75+ mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Highway 70-74 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Highway 75-79 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Highway 80-89 mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding (Highway 90-99 mph)"" fine=""0""/>
    <Citation name=""Warning - Excessive Speed (Highway 100+ mph)"" fine=""0""/>
    <Citation name=""Warning - Speeding in School Zone (Any Amount)"" fine=""0""/>
    <Citation name=""Warning - Speeding in Construction Zone (Any Amount)"" fine=""0""/>
    <Citation name=""Warning - Speeding Near Traffic Stop"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Traffic Stop Safety / Move Over"">
    <Citation name=""Warning - Failure to Slow Down for Traffic Stop"" fine=""0""/>
    <Citation name=""Warning - Failure to Move Over for Emergency Vehicle"" fine=""0""/>
    <Citation name=""Warning - Unsafe Passing of Traffic Stop Scene"" fine=""0""/>
    <Citation name=""Warning - Passing Emergency Scene Too Closely"" fine=""0""/>
    <Citation name=""Warning - Failure to Reduce Speed Near Roadside Officer"" fine=""0""/>
    <Citation name=""Warning - Interfering with Traffic Stop Safety Zone"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Moving Violations"">
    <Citation name=""Warning - Running a Red Light"" fine=""0""/>
    <Citation name=""Warning - Running a Stop Sign"" fine=""0""/>
    <Citation name=""Warning - Rolling Stop (California Stop)"" fine=""0""/>
    <Citation name=""Warning - Failure to Yield - Intersection"" fine=""0""/>
    <Citation name=""Warning - Failure to Signal Lane Change"" fine=""0""/>
    <Citation name=""Warning - Improper U-Turn"" fine=""0""/>
    <Citation name=""Warning - Following Too Closely (Tailgating)"" fine=""0""/>
    <Citation name=""Warning - Illegal Passing"" fine=""0""/>
    <Citation name=""Warning - Blocking Intersection"" fine=""0""/>
    <Citation name=""Warning - Driving on Sidewalk"" fine=""0""/>
    <Citation name=""Warning - Improper Use of Roadway"" fine=""0""/>
    <Citation name=""Warning - Failure to Maintain Lane"" fine=""0""/>
    <Citation name=""Warning - Unsafe Lane Change"" fine=""0""/>
    <Citation name=""Warning - Failure to Obey Traffic Signal"" fine=""0""/>
    <Citation name=""Warning - Failure to Yield to Emergency Vehicle"" fine=""0""/>
    <Citation name=""Warning - Driving Too Fast for Conditions"" fine=""0""/>
    <Citation name=""Warning - Impeding Traffic Flow"" fine=""0""/>
    <Citation name=""Warning - Improper Turn"" fine=""0""/>
    <Citation name=""Warning - Wrong Way Driving"" fine=""0""/>
    <Citation name=""Warning - Unsafe Merge"" fine=""0""/>
    <Citation name=""Warning - Failure to Stop at Railroad Crossing"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Traffic Collision"">
    <Citation name=""Warning - At-Fault Accident"" fine=""0""/>
    <Citation name=""Warning - Failure to Control Vehicle"" fine=""0""/>
    <Citation name=""Warning - Unsafe Backing"" fine=""0""/>
    <Citation name=""Warning - Minor Collision - Improper Lane Change"" fine=""0""/>
    <Citation name=""Warning - Collision Caused by Unsafe Speed"" fine=""0""/>
    <Citation name=""Warning - Collision Caused by Following Too Closely"" fine=""0""/>
    <Citation name=""Warning - Failure to Exchange Information"" fine=""0""/>
    <Citation name=""Warning - Blocking Roadway After Collision"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Equipment"">
    <Citation name=""Warning - Broken Headlight"" fine=""0""/>
    <Citation name=""Warning - Broken Taillight"" fine=""0""/>
    <Citation name=""Warning - No Headlights at Night"" fine=""0""/>
    <Citation name=""Warning - Illegal Window Tint (Front)"" fine=""0""/>
    <Citation name=""Warning - Illegal Window Tint (Sides / Rear)"" fine=""0""/>
    <Citation name=""Warning - No Rear License Plate"" fine=""0""/>
    <Citation name=""Warning - No Front License Plate"" fine=""0""/>
    <Citation name=""Warning - Obstructed License Plate"" fine=""0""/>
    <Citation name=""Warning - Illegal Underglow Lighting"" fine=""0""/>
    <Citation name=""Warning - Modified Exhaust (Too Loud)"" fine=""0""/>
    <Citation name=""Warning - No Seatbelt"" fine=""0""/>
    <Citation name=""Warning - Child Not in Proper Restraint"" fine=""0""/>
    <Citation name=""Warning - Driving Without Mirrors"" fine=""0""/>
    <Citation name=""Warning - Cracked Windshield Obstructing View"" fine=""0""/>
    <Citation name=""Warning - Bald Tires"" fine=""0""/>
    <Citation name=""Warning - Defective Brake Lights"" fine=""0""/>
    <Citation name=""Warning - Defective Turn Signals"" fine=""0""/>
    <Citation name=""Warning - Unroadworthy Vehicle"" fine=""0""/>
    <Citation name=""Warning - Improper Vehicle Lighting"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Documentation"">
    <Citation name=""Warning - Expired Driver&#x27;s License"" fine=""0""/>
    <Citation name=""Warning - No Driver&#x27;s License"" fine=""0""/>
    <Citation name=""Warning - Expired Registration"" fine=""0""/>
    <Citation name=""Warning - No Proof of Insurance"" fine=""0""/>
    <Citation name=""Warning - Expired Insurance"" fine=""0""/>
    <Citation name=""Warning - Failure to Provide Required Documents"" fine=""0""/>
    <Citation name=""Warning - Failure to Update Address on License"" fine=""0""/>
    <Citation name=""Warning - Invalid Registration Sticker"" fine=""0""/>
    <Citation name=""Warning - Operating Unregistered Vehicle"" fine=""0""/>
    <Citation name=""Warning - Failure to Carry Driver License"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Pedestrian"">
    <Citation name=""Warning - Jaywalking"" fine=""0""/>
    <Citation name=""Warning - Crossing Outside Crosswalk"" fine=""0""/>
    <Citation name=""Warning - Walking in Roadway / Blocking Traffic"" fine=""0""/>
    <Citation name=""Warning - Public Intoxication in Roadway"" fine=""0""/>
    <Citation name=""Warning - Obstructing Sidewalk"" fine=""0""/>
    <Citation name=""Warning - Entering Roadway Unsafely"" fine=""0""/>
    <Citation name=""Warning - Ignoring Pedestrian Signal"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Public Violations"">
    <Citation name=""Warning - Animal Cruelty"" fine=""0""/>
    <Citation name=""Warning - Disorderly Conduct"" fine=""0""/>
    <Citation name=""Warning - Graffiti"" fine=""0""/>
    <Citation name=""Warning - Illegal Camping"" fine=""0""/>
    <Citation name=""Warning - Illegal Protesting"" fine=""0""/>
    <Citation name=""Warning - Indecent Exposure"" fine=""0""/>
    <Citation name=""Warning - Littering"" fine=""0""/>
    <Citation name=""Warning - Loitering"" fine=""0""/>
    <Citation name=""Warning - Mischief"" fine=""0""/>
    <Citation name=""Warning - Public Urination"" fine=""0""/>
    <Citation name=""Warning - Reckless Endangerment"" fine=""0""/>
    <Citation name=""Warning - Smoking Violation"" fine=""0""/>
    <Citation name=""Warning - Trespassing"" fine=""0""/>
    <Citation name=""Warning - Noise Complaint Violation"" fine=""0""/>
    <Citation name=""Warning - Open Container in Public"" fine=""0""/>
    <Citation name=""Warning - Public Disturbance"" fine=""0""/>
    <Citation name=""Warning - Failure to Disperse"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Parking Violations"">
    <Citation name=""Warning - Double-Parking"" fine=""0""/>
    <Citation name=""Warning - Parking in front of Fire Hydrant"" fine=""0""/>
    <Citation name=""Warning - Parking on Sidewalk"" fine=""0""/>
    <Citation name=""Warning - Parking Blocking Driveway"" fine=""0""/>
    <Citation name=""Warning - Parking on Crosswalk"" fine=""0""/>
    <Citation name=""Warning - Parking in Disabled Spot"" fine=""0""/>
    <Citation name=""Warning - Parking in No Parking Zone"" fine=""0""/>
    <Citation name=""Warning - Parking Facing Wrong Direction"" fine=""0""/>
    <Citation name=""Warning - Expired Parking Meter"" fine=""0""/>
    <Citation name=""Warning - Abandoned Vehicle"" fine=""0""/>
    <Citation name=""Warning - Parking in Emergency Lane"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Aggressive Driving"">
    <Citation name=""Warning - Aggressive Driving"" fine=""0""/>
    <Citation name=""Warning - Road Rage / Aggressive Behavior"" fine=""0""/>
    <Citation name=""Warning - Unsafe Speed for Conditions (Weather)"" fine=""0""/>
    <Citation name=""Warning - Cutting Off Vehicle"" fine=""0""/>
    <Citation name=""Warning - Brake Checking"" fine=""0""/>
    <Citation name=""Warning - Unsafe Weaving Through Traffic"" fine=""0""/>
    <Citation name=""Warning - Unsafe Passing on Shoulder"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Distracted Driving"">
    <Citation name=""Warning - Using Phone While Driving"" fine=""0""/>
    <Citation name=""Warning - Texting While Driving"" fine=""0""/>
    <Citation name=""Warning - Watching Video While Driving"" fine=""0""/>
    <Citation name=""Warning - Distracted Driving - Device in Hand"" fine=""0""/>
    <Citation name=""Warning - Distracted Driving - Eating / Object Handling"" fine=""0""/>
    <Citation name=""Warning - Distracted Driving - Looking Away From Roadway"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""Commercial Violations"">
    <Citation name=""Warning - Overweight Vehicle"" fine=""0""/>
    <Citation name=""Warning - Improper Cargo Securing"" fine=""0""/>
    <Citation name=""Warning - Unsafe Commercial Operation"" fine=""0""/>
    <Citation name=""Warning - Commercial Vehicle Logbook Violation"" fine=""0""/>
    <Citation name=""Warning - Commercial Vehicle Equipment Violation"" fine=""0""/>
    <Citation name=""Warning - Operating Commercial Vehicle Without Permit"" fine=""0""/>
    <Citation name=""Warning - Unsafe Trailer Connection"" fine=""0""/>
  </CitationWarningGroup>

  <CitationWarningGroup name=""School / Safety"">
    <Citation name=""Warning - Failure to Stop for School Bus"" fine=""0""/>
    <Citation name=""Warning - Child Endangerment (Vehicle)"" fine=""0""/>
    <Citation name=""Warning - Speeding Near School Zone"" fine=""0""/>
    <Citation name=""Warning - Unsafe Drop-Off / Pickup"" fine=""0""/>
    <Citation name=""Warning - Failure to Yield to Crossing Guard"" fine=""0""/>
    <Citation name=""Warning - Passing in School Zone"" fine=""0""/>
  </CitationWarningGroup>

  <!-- Charge warnings mirror charges.xml. -->
  <ChargeWarningGroup name=""Traffic - Criminal"">
    <Charge name=""Warning - Driving Under the Influence"" fine=""0""/>
    <Charge name=""Warning - DUI - Alcohol (Impaired Driving)"" fine=""0""/>
    <Charge name=""Warning - DUI - Drug Influence (Narcotics in System)"" fine=""0""/>
    <Charge name=""Warning - DUI - Combined Alcohol and Drugs"" fine=""0""/>
    <Charge name=""Warning - DUI - Under 21 (Zero Tolerance Violation)"" fine=""0""/>
    <Charge name=""Warning - DUI - Causing Property Damage"" fine=""0""/>
    <Charge name=""Warning - DUI - Causing Injury to Another Person"" fine=""0""/>
    <Charge name=""Warning - DUI - Causing Fatality (Vehicular Manslaughter)"" fine=""0""/>
    <Charge name=""Warning - Driving with Suspended License"" fine=""0""/>
    <Charge name=""Warning - Driving with Revoked License"" fine=""0""/>
    <Charge name=""Warning - Driving While License Suspended (DUI Related)"" fine=""0""/>
    <Charge name=""Warning - Evading Police (Vehicle)"" fine=""0""/>
    <Charge name=""Warning - Felony Evading (High Speed + Reckless)"" fine=""0""/>
    <Charge name=""Warning - Reckless Driving"" fine=""0""/>
    <Charge name=""Warning - Reckless Endangerment (Vehicle)"" fine=""0""/>
    <Charge name=""Warning - Criminal Failure to Move Over / Slow Down"" fine=""0""/>
    <Charge name=""Warning - Failure to Yield to Emergency Vehicle"" fine=""0""/>
    <Charge name=""Warning - Street Racing"" fine=""0""/>
    <Charge name=""Warning - Exhibition of Speed"" fine=""0""/>
    <Charge name=""Warning - Vehicular Assault"" fine=""0""/>
    <Charge name=""Warning - Vehicular Manslaughter (Negligence)"" fine=""0""/>
    <Charge name=""Warning - Leaving the Scene of an Accident (Injury)"" fine=""0""/>
    <Charge name=""Warning - Fraudulent Insurance Information"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Resisting / Obstruction"">
    <Charge name=""Warning - Resisting Arrest (Physical)"" fine=""0""/>
    <Charge name=""Warning - Resisting Arrest (Verbal Non-Compliance)"" fine=""0""/>
    <Charge name=""Warning - Obstruction of Justice"" fine=""0""/>
    <Charge name=""Warning - Interfering with an Officer"" fine=""0""/>
    <Charge name=""Warning - Fleeing from Police (On Foot)"" fine=""0""/>
    <Charge name=""Warning - Failure to Comply with Lawful Order"" fine=""0""/>
    <Charge name=""Warning - Providing False Identification"" fine=""0""/>
    <Charge name=""Warning - Refusal to Exit Vehicle"" fine=""0""/>
    <Charge name=""Warning - Tampering with Evidence"" fine=""0""/>
    <Charge name=""Warning - Obstructing an Emergency Scene"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Violence"">
    <Charge name=""Warning - Assault"" fine=""0""/>
    <Charge name=""Warning - Assault on an Officer"" fine=""0""/>
    <Charge name=""Warning - Battery"" fine=""0""/>
    <Charge name=""Warning - Battery on an Officer"" fine=""0""/>
    <Charge name=""Warning - Domestic Violence"" fine=""0""/>
    <Charge name=""Warning - Kidnapping"" fine=""0""/>
    <Charge name=""Warning - Hostage Taking"" fine=""0""/>
    <Charge name=""Warning - Criminal Threats"" fine=""0""/>
    <Charge name=""Warning - Aggravated Assault"" fine=""0""/>
    <Charge name=""Warning - Attempted Murder"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Weapons"">
    <Charge name=""Warning - Illegal Possession of Knife"" fine=""0""/>
    <Charge name=""Warning - Illegal Possession of Firearm"" fine=""0""/>
    <Charge name=""Warning - Brandishing Weapon in Public"" fine=""0""/>
    <Charge name=""Warning - Pointing Firearm at Officer"" fine=""0""/>
    <Charge name=""Warning - Possession of Explosives"" fine=""0""/>
    <Charge name=""Warning - Possession of RPG / Heavy Weapon"" fine=""0""/>
    <Charge name=""Warning - Possession of Stolen Firearm"" fine=""0""/>
    <Charge name=""Warning - Unregistered Firearm"" fine=""0""/>
    <Charge name=""Warning - Felon in Possession of Firearm"" fine=""0""/>
    <Charge name=""Warning - Discharging Firearm in City Limits"" fine=""0""/>
    <Charge name=""Warning - Concealed Weapon Without Permit"" fine=""0""/>
    <Charge name=""Warning - Possession of Ammunition by Prohibited Person"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Drugs / Narcotics"">
    <Charge name=""Warning - Possession of Marijuana"" fine=""0""/>
    <Charge name=""Warning - Possession of Cocaine"" fine=""0""/>
    <Charge name=""Warning - Possession of Methamphetamine"" fine=""0""/>
    <Charge name=""Warning - Possession of Heroin"" fine=""0""/>
    <Charge name=""Warning - Possession with Intent to Distribute"" fine=""0""/>
    <Charge name=""Warning - Drug Trafficking"" fine=""0""/>
    <Charge name=""Warning - Drug Manufacturing / Distribution Operation"" fine=""0""/>
    <Charge name=""Warning - Possession of Drug Paraphernalia"" fine=""0""/>
    <Charge name=""Warning - Open Container of Drugs in Vehicle"" fine=""0""/>
    <Charge name=""Warning - Possession of Prescription Pills Without Prescription"" fine=""0""/>
    <Charge name=""Warning - Drug Sales Near School Zone"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Theft / Property"">
    <Charge name=""Warning - Petty Theft"" fine=""0""/>
    <Charge name=""Warning - Grand Theft"" fine=""0""/>
    <Charge name=""Warning - Grand Theft Auto"" fine=""0""/>
    <Charge name=""Warning - Burglary"" fine=""0""/>
    <Charge name=""Warning - Armed Robbery"" fine=""0""/>
    <Charge name=""Warning - Robbery"" fine=""0""/>
    <Charge name=""Warning - Shoplifting"" fine=""0""/>
    <Charge name=""Warning - Possession of Stolen Property"" fine=""0""/>
    <Charge name=""Warning - Vandalism"" fine=""0""/>
    <Charge name=""Warning - Destruction of Property"" fine=""0""/>
    <Charge name=""Warning - Fraud / False Documents"" fine=""0""/>
    <Charge name=""Warning - Identity Theft"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Traffic - Additional Criminal"">
    <Charge name=""Warning - Hit and Run (Property Damage)"" fine=""0""/>
    <Charge name=""Warning - Hit and Run (No Injury)"" fine=""0""/>
    <Charge name=""Warning - Driving Without Insurance (Repeat Offense)"" fine=""0""/>
    <Charge name=""Warning - Driving Without License (Repeat Offense)"" fine=""0""/>
    <Charge name=""Warning - Operating Stolen Vehicle Plates"" fine=""0""/>
    <Charge name=""Warning - Felony Reckless Driving Causing Injury"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Court / Warrant"">
    <Charge name=""Warning - Bench Warrant"" fine=""0""/>
    <Charge name=""Warning - Failure to Appear in Court"" fine=""0""/>
    <Charge name=""Warning - Violation of Probation"" fine=""0""/>
    <Charge name=""Warning - Violation of Parole"" fine=""0""/>
    <Charge name=""Warning - Outstanding Arrest Warrant"" fine=""0""/>
  </ChargeWarningGroup>

  <ChargeWarningGroup name=""Public Order"">
    <Charge name=""Warning - Public Intoxication"" fine=""0""/>
    <Charge name=""Warning - Disorderly Conduct - Criminal"" fine=""0""/>
    <Charge name=""Warning - Criminal Trespass"" fine=""0""/>
    <Charge name=""Warning - Unlawful Assembly"" fine=""0""/>
    <Charge name=""Warning - Disturbing the Peace"" fine=""0""/>
  </ChargeWarningGroup>

</BCJFWarnings>";

        private static readonly string DefaultDialogueXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<BCJFDialogue>
  <!-- TRAFFIC STOP - GREETING -->
  <Category name=""Traffic Stop - Greeting"">
    <Question text=""Hello, do you know why I stopped you today?"">
      <Response>I am not sure, officer.</Response>
      <Response>Was I speeding?</Response>
      <Response>I think I rolled the stop sign.</Response>
      <Response>No, I have no idea.</Response>
      <Response>Did I do something wrong?</Response>
    </Question>
    <Question text=""Good evening. Any reason for the driving behavior back there?"">
      <Response>I was distracted.</Response>
      <Response>I did not notice.</Response>
      <Response>I am sorry, officer.</Response>
      <Response>I was trying to get home.</Response>
      <Response>The traffic confused me.</Response>
    </Question>
    <Question text=""Can you roll the window down for me?"">
      <Response>Sure, officer.</Response>
      <Response>Yeah, one second.</Response>
      <Response>The window is broken.</Response>
      <Response>Do I have to?</Response>
    </Question>
  </Category>

  <!-- TRAVEL / ROUTE QUESTIONS -->
  <Category name=""Travel / Route Questions"">
    <Question text=""Where are you coming from today?"">
      <Response>Work.</Response>
      <Response>A friend&#x27;s house.</Response>
      <Response>The store.</Response>
      <Response>Home.</Response>
      <Response>I would rather not say.</Response>
    </Question>
    <Question text=""Where are you headed?"">
      <Response>Home.</Response>
      <Response>Work.</Response>
      <Response>To meet someone.</Response>
      <Response>Just driving around.</Response>
      <Response>I am not sure yet.</Response>
    </Question>
    <Question text=""How long have you been driving tonight?"">
      <Response>About ten minutes.</Response>
      <Response>A few hours.</Response>
      <Response>All day.</Response>
      <Response>I just left.</Response>
      <Response>I don&#x27;t know.</Response>
    </Question>
    <Question text=""Is this your vehicle?"">
      <Response>Yes, it is mine.</Response>
      <Response>It belongs to a friend.</Response>
      <Response>It is rented.</Response>
      <Response>It is my family&#x27;s car.</Response>
      <Response>I borrowed it.</Response>
    </Question>
  </Category>

  <!-- DOCUMENTS -->
  <Category name=""Documents"">
    <Question text=""Can I see your license, registration, and insurance?"">
      <Response>Yes, here you go.</Response>
      <Response>I cannot find my insurance.</Response>
      <Response>I do not have those documents.</Response>
      <Response>My license is expired.</Response>
      <Response>The registration is in the glovebox.</Response>
    </Question>
    <Question text=""Is your address current on your license?"">
      <Response>Yes.</Response>
      <Response>No, I moved recently.</Response>
      <Response>I think so.</Response>
      <Response>I have not updated it yet.</Response>
    </Question>
    <Question text=""Do you have valid insurance on this vehicle?"">
      <Response>Yes.</Response>
      <Response>I think so.</Response>
      <Response>No, it expired.</Response>
      <Response>The owner handles that.</Response>
    </Question>
  </Category>

  <!-- DUI / ALCOHOL -->
  <Category name=""DUI / Alcohol"">
    <Question text=""Have you had anything to drink today?"">
      <Response>No.</Response>
      <Response>One beer earlier.</Response>
      <Response>A few drinks.</Response>
      <Response>I do not want to answer.</Response>
      <Response>I had something hours ago.</Response>
    </Question>
    <Question text=""When was your last drink?"">
      <Response>I have not been drinking.</Response>
      <Response>About an hour ago.</Response>
      <Response>Earlier tonight.</Response>
      <Response>I do not remember.</Response>
      <Response>At dinner.</Response>
    </Question>
    <Question text=""Would you be willing to take a breathalyzer test?"">
      <Response>Yes.</Response>
      <Response>Do I have to?</Response>
      <Response>No.</Response>
      <Response>I guess so.</Response>
      <Response>I want a lawyer.</Response>
    </Question>
  </Category>

  <!-- DRUG / IMPAIRMENT -->
  <Category name=""Drug / Impairment"">
    <Question text=""Have you used any narcotics today?"">
      <Response>No.</Response>
      <Response>I smoked earlier.</Response>
      <Response>I took medication.</Response>
      <Response>I do not want to answer.</Response>
      <Response>Not illegal ones.</Response>
    </Question>
    <Question text=""Is there anything in the vehicle I should know about?"">
      <Response>No.</Response>
      <Response>There might be something.</Response>
      <Response>Not that I know of.</Response>
      <Response>I do not consent to searches.</Response>
      <Response>There is a bag in the trunk.</Response>
    </Question>
    <Question text=""Would you submit to a drug swab?"">
      <Response>Yes.</Response>
      <Response>No.</Response>
      <Response>Do I have to?</Response>
      <Response>I want to know why.</Response>
      <Response>I guess.</Response>
    </Question>
  </Category>

  <!-- SEARCH / INVESTIGATION -->
  <Category name=""Search / Investigation"">
    <Question text=""Do you consent to a search of the vehicle?"">
      <Response>Yes.</Response>
      <Response>No.</Response>
      <Response>I do not consent.</Response>
      <Response>Only if you have to.</Response>
      <Response>What are you looking for?</Response>
    </Question>
    <Question text=""Do you have anything illegal on you?"">
      <Response>No.</Response>
      <Response>I have a pocket knife.</Response>
      <Response>I have medication.</Response>
      <Response>I do not want to answer.</Response>
      <Response>Maybe something small.</Response>
    </Question>
    <Question text=""Do you have weapons in the vehicle?"">
      <Response>No.</Response>
      <Response>There is a firearm in the glovebox.</Response>
      <Response>I have a knife.</Response>
      <Response>I have a permit.</Response>
      <Response>I do not know.</Response>
    </Question>
  </Category>

  <!-- COMMANDS -->
  <Category name=""Commands"">
    <Question text=""Please step out of the vehicle for me."">
      <Response>Okay.</Response>
      <Response>Why?</Response>
      <Response>Am I under arrest?</Response>
      <Response>Fine.</Response>
      <Response>Give me a second.</Response>
    </Question>
    <Question text=""Stand right here and do not move."">
      <Response>Okay.</Response>
      <Response>Alright.</Response>
      <Response>I understand.</Response>
      <Response>Whatever.</Response>
      <Response>Can I call someone?</Response>
    </Question>
    <Question text=""Follow me over here."">
      <Response>Okay.</Response>
      <Response>Sure.</Response>
      <Response>Where are we going?</Response>
      <Response>Alright.</Response>
    </Question>
  </Category>

  <!-- ARREST / BOOKING -->
  <Category name=""Arrest / Booking"">
    <Question text=""You are being placed under arrest."">
      <Response>For what?</Response>
      <Response>I understand.</Response>
      <Response>This is ridiculous.</Response>
      <Response>Can I call my lawyer?</Response>
      <Response>I did not do anything.</Response>
    </Question>
    <Question text=""Do you understand the charges being filed?"">
      <Response>Yes.</Response>
      <Response>No.</Response>
      <Response>I need a lawyer.</Response>
      <Response>I understand some of it.</Response>
      <Response>Can you explain again?</Response>
    </Question>
    <Question text=""You will be transported for booking."">
      <Response>Okay.</Response>
      <Response>I want a lawyer.</Response>
      <Response>Can I make a phone call?</Response>
      <Response>This is unfair.</Response>
    </Question>
  </Category>

  <!-- COURT / RELEASE -->
  <Category name=""Court / Release"">
    <Question text=""You have a scheduled court appearance."">
      <Response>Okay.</Response>
      <Response>When is it?</Response>
      <Response>I will be there.</Response>
      <Response>I cannot miss work.</Response>
      <Response>What happens if I do not go?</Response>
    </Question>
    <Question text=""You are being released with a notice to appear."">
      <Response>Okay.</Response>
      <Response>Thank you.</Response>
      <Response>I understand.</Response>
      <Response>Do I need to sign something?</Response>
    </Question>
  </Category>

</BCJFDialogue>";

        /// <summary>
        /// Writes whichever default files are absent, checking and writing each file separately in
        /// the fixed order citations, charges, warnings, dialogue. paths must be non-null, because
        /// it is used on the first check. log is used only when a file is actually generated, so it
        /// must be non-null whenever any file is missing. There is no try/catch here. An exception
        /// from one write ends the method, and the later files are neither checked nor written. A
        /// second call picks up where the first stopped, because files already written now exist
        /// and are skipped. If all four files exist, the call writes and logs nothing.
        /// </summary>
        public static void EnsureDefaultFiles(BCJFPaths paths, BCJFLogger log)
        {
            // File.Exists returns false when the file is absent. It also returns false for a null,
            // empty or malformed path, for a path that names a directory, and when the caller
            // lacks permission to see the file. In those other cases the write below runs and
            // throws instead of creating anything. An existing file is never opened or inspected,
            // so an empty or malformed citations file is left as it is and is not replaced by the
            // default.
            if (!File.Exists(paths.CitationsXml))
            {
                // File.WriteAllText creates the file, or replaces it, and writes the whole string
                // as UTF-8 without a byte-order mark, which matches the encoding named in the XML
                // declaration. It then closes the file. It does not create folders: if the parent
                // directory does not exist it throws DirectoryNotFoundException. The directory
                // holding this path therefore has to exist before EnsureDefaultFiles runs.
                File.WriteAllText(paths.CitationsXml, DefaultCitationsXml);
                // Reached only after the write returns without throwing, so this entry always
                // refers to a file that was actually created in this call. The message text is
                // fixed and does not include paths.CitationsXml, so a custom location does not
                // appear in the log.
                log.Info("Generated citations.xml default.");
            }
            // This check does not depend on the citations check. A folder that already has the
            // citations file still gets the charges default, and the reverse is also true. No
            // all-or-nothing rule applies across the four files; each missing file is filled in on
            // its own.
            if (!File.Exists(paths.ChargesXml))
            {
                // Writes the charge text with its optional traffic, susp, probation and month or
                // year attributes. Because an existing file is skipped, later edits to
                // DefaultChargesXml reach only installs where this file is missing. An install
                // that already has the file keeps its old values until the file is deleted and
                // this method runs again.
                File.WriteAllText(paths.ChargesXml, DefaultChargesXml);
                // Logged after the charges file is written, like the citations message. It names
                // only the fixed file name, not the configured path.
                log.Info("Generated charges.xml default.");
            }
            // Checked after citations and charges, but the warnings file is written from its own
            // string and is not derived from the files on disk. If a user has edited the citations
            // file, a newly generated warnings file still follows the built-in citation and charge
            // names, not the edited ones.
            if (!File.Exists(paths.WarningsXml))
            {
                // Writes the zero-fine warning list. If this write throws, the dialogue file below
                // is not reached in this call. The citations and charges files, already handled,
                // are left as they are.
                File.WriteAllText(paths.WarningsXml, DefaultWarningsXml);
                // Logged only when the warnings file is newly created. A call where the file
                // already existed leaves no log entry for it.
                log.Info("Generated warnings.xml default.");
            }
            // Last of the four checks. It runs only if the three earlier steps returned without
            // throwing, whether they wrote a file or skipped one.
            if (!File.Exists(paths.DialogueXml))
            {
                // Writes the category, question and response text. The same missing-directory,
                // invalid-path and permission exceptions as the earlier writes apply here.
                File.WriteAllText(paths.DialogueXml, DefaultDialogueXml);
                // Final log call. When no write has thrown, the method returns with all four files
                // present at their paths, each either already there or generated in this call.
                log.Info("Generated dialogue.xml default.");
            }
        }
    }
}
