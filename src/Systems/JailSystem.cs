/*
 * Runs the jail's booking loop on each tick. Near the mugshot marker or one of three cell doors it
 * shows a help prompt, and an Interact press starts or advances the mugshot or manages that cell.
 * The active prisoner and ped are set from outside through SetActivePrisoner, or defaulted at the
 * mugshot marker. They are shared between the mugshot steps, which hand off to MugshotSystem, and
 * the cell booking, which needs finished mugshots when mugshots are enabled. Cell state lives in
 * the database's cell records, which are changed in place and flagged with MarkDirty. Booking or
 * releasing a prisoner clears the active prisoner.
 */
using System;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;
namespace BCJusticeFramework.Systems
{
 public sealed class JailSystem
 {
  private readonly BCJFSettings _settings; private readonly BCJFLogger _log; private readonly DatabaseService _db; private readonly RadioSystem _radio; private readonly MugshotSystem _mugshot; private readonly PrisonerCustodySystem _custody;
  /// <summary>
  /// One invisible barrier per cell door, created and deleted by SetCellBlocker; null or deleted
  /// means nothing blocks that door.
  /// </summary>
  private Rage.Object _cell1Blocker; private Rage.Object _cell2Blocker; private Rage.Object _cell3Blocker;
  /// <summary>
  /// _debounce counts down once per Tick while the jail system is enabled; a press is accepted only
  /// at zero, and each accepted press sets it back to 30.
  /// </summary>
  private CivilianProfile _activePrisoner; private Ped _activePed; private int _debounce;
  public JailSystem(BCJFSettings settings,BCJFLogger log,DatabaseService db,RadioSystem radio,MugshotSystem mugshot,PrisonerCustodySystem custody){_settings=settings;_log=log;_db=db;_radio=radio;_mugshot=mugshot;_custody=custody;}
  /// <summary>
  /// Switching to a different prisoner resets the mugshot flow, while re-setting the same prisoner
  /// keeps its progress. A null profile, or a prisoner already held in a cell, is ignored, and the
  /// one-argument overload keeps the current ped.
  /// </summary>
  public void SetActivePrisoner(CivilianProfile civ){SetActivePrisoner(civ,_activePed);}   public void SetActivePrisoner(CivilianProfile civ,Ped ped){if(civ==null||_db.Jail.Cells.Exists(c=>c.Occupied&&c.CivilianId==civ.Id))return; if(_activePrisoner==null||_activePrisoner.Id!=civ.Id)_mugshot.Reset(); _activePrisoner=civ;_activePed=ped;}
  public void Tick()
  {
   if(!_settings.Systems.EnableJailSystem)return; if(_debounce>0)_debounce--;
   var c=Game.LocalPlayer.Character; if(c==null||!c.Exists())return;
   CheckMugshotMarker(BCJFJailLocations.MugshotMarkerX,BCJFJailLocations.MugshotMarkerY,BCJFJailLocations.MugshotMarkerZ);
   CheckCellMarker(1,BCJFJailLocations.Cell1DoorX,BCJFJailLocations.Cell1DoorY,BCJFJailLocations.Cell1DoorZ);
   CheckCellMarker(2,BCJFJailLocations.Cell2DoorX,BCJFJailLocations.Cell2DoorY,BCJFJailLocations.Cell2DoorZ);
   CheckCellMarker(3,BCJFJailLocations.Cell3DoorX,BCJFJailLocations.Cell3DoorY,BCJFJailLocations.Cell3DoorZ);
   HandleMugshotFlow();
  }
  /// <summary>
  /// A point with all three coordinates zero counts as unset and is never near; otherwise near
  /// means under 3 units from the player.
  /// </summary>
  private bool IsNear(float x,float y,float z){if(x==0&&y==0&&z==0)return false;var v=new Vector3(x,y,z);return Game.LocalPlayer.Character.DistanceTo(v)<3.0f;}
  /// <summary>
  /// Reads the configured key name on every call and falls back to Y.
  /// </summary>
  private bool InteractPressed(){return _debounce==0 && Game.IsKeyDown(ParseKey(_settings.Keybinds.Interact,System.Windows.Forms.Keys.Y));}
  /// <summary>
  /// Parsing ignores case; a name the Keys enum rejects, or a null value, throws and yields the
  /// fallback instead.
  /// </summary>
  private System.Windows.Forms.Keys ParseKey(string value,System.Windows.Forms.Keys fallback){try{return (System.Windows.Forms.Keys)Enum.Parse(typeof(System.Windows.Forms.Keys),value,true);}catch{return fallback;}}

  private void CheckMugshotMarker(float x,float y,float z)
  {
   if(!IsNear(x,y,z))return;
   var name=_activePrisoner!=null?_activePrisoner.FullName:"latest prisoner";
   Game.DisplayHelp("Press "+_settings.Keybinds.Interact+" to begin/continue mugshot processing for "+name+".");
   if(!InteractPressed())return;
   _debounce=30;
   // With no active prisoner, the newest civilian in the database is used, or a random one is
   // created when the list is empty; the active ped is left unchanged.
   if(_activePrisoner==null)_activePrisoner=_db.Civilians.Civilians.Count>0?_db.Civilians.Civilians[_db.Civilians.Civilians.Count-1]:_db.CreateRandomCivilian();
   MovePlayerToMugshotMarker();
   MovePedToMugshotStand();
   // A first press, or one after a finished set, starts a new mugshot; while a set is in progress,
   // each press captures the next angle instead.
   if(_mugshot.State==MugshotState.None || _mugshot.State==MugshotState.Complete)_mugshot.StartMugshot(_activePrisoner);
   else HandleMugshotButton();
  }
  private void MovePlayerToMugshotMarker()
  {
   var c=Game.LocalPlayer.Character; if(c==null||!c.Exists())return;
   c.Position=new Vector3(BCJFJailLocations.MugshotMarkerX,BCJFJailLocations.MugshotMarkerY,BCJFJailLocations.MugshotMarkerZ);
  }
  private void MovePedToMugshotStand()
  {
   if(_activePed==null||!_activePed.Exists())return;
   if(BCJFJailLocations.MugshotStandX==0&&BCJFJailLocations.MugshotStandY==0&&BCJFJailLocations.MugshotStandZ==0)return;
   _activePed.Position=new Vector3(BCJFJailLocations.MugshotStandX,BCJFJailLocations.MugshotStandY,BCJFJailLocations.MugshotStandZ);
   _activePed.Heading=BCJFJailLocations.MugshotStandHeading;
   _activePed.Tasks.Clear();
  }
  private void FaceMugshotFront()
  {
   SetMugshotHeading(BCJFJailLocations.MugshotStandHeading);
  }
  private void FaceMugshotRight()
  {
   SetMugshotHeading(BCJFJailLocations.MugshotStandHeading + 90f);
  }
  private void FaceMugshotLeft()
  {
   SetMugshotHeading(BCJFJailLocations.MugshotStandHeading - 90f);
  }
  private void SetMugshotHeading(float heading)
  {
   if(_activePed==null||!_activePed.Exists())return;
   _activePed.Heading=NormalizeHeading(heading);
   _activePed.Tasks.Clear();
  }
  /// <summary>
  /// Wraps into 0 to 360; for a stand heading of 300, adding 90 gives 390, which becomes 30, and
  /// for 10, subtracting 90 gives -80, which becomes 280.
  /// </summary>
  private float NormalizeHeading(float heading)
  {
   while(heading < 0f) heading += 360f;
   while(heading >= 360f) heading -= 360f;
   return heading;
  }
  /// <summary>
  /// Only shows the prompt for the next angle; the capture itself happens in HandleMugshotButton
  /// when Interact is pressed at the marker.
  /// </summary>
  private void HandleMugshotFlow()
  {
   if(_mugshot.State==MugshotState.FrontReady) Game.DisplayHelp("Mugshot: press "+_settings.Keybinds.Interact+" to capture FRONT.");
   else if(_mugshot.State==MugshotState.FrontTaken) Game.DisplayHelp("Mugshot: press "+_settings.Keybinds.Interact+" to capture RIGHT.");
   else if(_mugshot.State==MugshotState.RightTaken) Game.DisplayHelp("Mugshot: press "+_settings.Keybinds.Interact+" to capture LEFT.");
  }
  private void HandleMugshotButton()
  {
   // A prisoner with no ped, such as the database fallback, is still photographed; the facing
   // steps skip a missing ped themselves.
   if(_mugshot.State==MugshotState.FrontReady)
   {
    // The ped is turned, the fiber pauses 500 ms (which also holds up the rest of Tick), the photo
    // is taken, then the ped is turned to the next side ready for the following press.
    FaceMugshotFront(); GameFiber.Sleep(500); _mugshot.TakeFront(); FaceMugshotRight(); _radio.Push("Prepare RIGHT profile.");
   }
   else if(_mugshot.State==MugshotState.FrontTaken)
   {
    FaceMugshotRight(); GameFiber.Sleep(500); _mugshot.TakeRight(); FaceMugshotLeft(); _radio.Push("Prepare LEFT profile.");
   }
   else if(_mugshot.State==MugshotState.RightTaken)
   {
    // The left capture finishes the set; MugshotSystem then reports Complete, which lets
    // ManageCell book the prisoner.
    FaceMugshotLeft(); GameFiber.Sleep(500); _mugshot.TakeLeft();
   }
  }
  /// <summary>
  /// Enabling does nothing when a live blocker already exists for the cell; disabling deletes it
  /// and empties the slot.
  /// </summary>
  private void SetCellBlocker(int cell,float x,float y,float z,bool enabled)
  {
   Rage.Object blocker=null;
   switch(cell){case 1:blocker=_cell1Blocker;break;case 2:blocker=_cell2Blocker;break;case 3:blocker=_cell3Blocker;break;}
   if(enabled)
   {
    if(blocker!=null && blocker.Exists())return;
    var m=new Model("prop_mp_barrier_02b");
    if(!m.IsLoaded)m.LoadAndWait();
    // Cells 1 to 3 all use the same -0.9 X offset. Any other cell number gets the door point
    // itself.
    var pos=cell>=1&&cell<=3? new Vector3(x-0.9f,y,z):new Vector3(x,y,z);
    blocker=new Rage.Object(m,pos);
    blocker.IsPositionFrozen=true;
    blocker.IsVisible=false;
    switch(cell){case 1:_cell1Blocker=blocker;break;case 2:_cell2Blocker=blocker;break;case 3:_cell3Blocker=blocker;break;}
   }
   else
   {
    if(blocker!=null && blocker.Exists())blocker.Delete();
    switch(cell){case 1:_cell1Blocker=null;break;case 2:_cell2Blocker=null;break;case 3:_cell3Blocker=null;break;}
   }
  }
  private void CheckCellMarker(int cell,float x,float y,float z)
  {
   if(!IsNear(x,y,z))return;
   var record=_db.GetCell(cell);
   var status=record.Occupied?"Occupied":"Empty";
   var prisoner=GetCellPrisonerName(record);
   Game.DisplayHelp("Press "+_settings.Keybinds.Interact+" to manage Cell "+cell+" | "+status+" | "+(record.Locked?"Locked":"Unlocked")+prisoner);
   if(!InteractPressed())return;
   _debounce=30;
   ManageCell(record,x,y,z);
  }
  private string GetCellPrisonerName(CellRecord record)
  {
   if(record==null || !record.Occupied || string.IsNullOrWhiteSpace(record.CivilianId))return "";
   var civ=_db.GetById(record.CivilianId);
   return civ==null?"":" | Prisoner: "+civ.FullName;
  }
  /// <summary>
  /// One press does one action, checked in this order: release an occupant, unlock a locked empty
  /// cell, lock an unlocked cell when nobody is active, refuse while mugshots are enabled and
  /// unfinished, otherwise book the active prisoner.
  /// </summary>
  private void ManageCell(CellRecord record,float x,float y,float z)
  {
   if(record==null)return;
   if(record.Occupied)
   {
    // Release is allowed before the eligible time; only a notice with that date is sent.
    if(record.ReleaseEligible>DateTime.Now)
    {
     _radio.Push("Cell "+record.CellNumber+" release date: "+record.ReleaseEligible.ToString("yyyy-MM-dd HH:mm")+". Manual release continuing.");
    }
    // ReleaseFromCell also drops whatever prisoner is active and resets the mugshot flow. The cell
    // is left locked and its blocker is not touched, so the next press at this door unlocks it.
    ReleaseFromCell(record.CivilianId);
    record.Occupied=false;
    record.CivilianId=null;
    record.Locked=true;
    _db.MarkDirty();
   }
   else if(record.Locked)
   {
    record.Locked=false;
    SetCellBlocker(record.CellNumber,x,y,z,false);
    _radio.Push("Cell "+record.CellNumber+" unlocked.");
    _db.MarkDirty();
   }
   else if(_activePrisoner==null)
   {
    record.Locked=true;
    SetCellBlocker(record.CellNumber,x,y,z,true);
    _radio.Push("Cell "+record.CellNumber+" locked.");
    _db.MarkDirty();
   }
   else if(_settings.Systems.EnableMugshots && _mugshot.State!=MugshotState.Complete)
   {
    _radio.Push("Complete mugshots before placing prisoner in a cell.");
   }
   else
   {
    PlaceInCell(_activePrisoner.Id,record.CellNumber);
    record.CivilianId=_activePrisoner.Id;
    record.Occupied=true;
    record.Locked=true;
    SetCellBlocker(record.CellNumber,x,y,z,true);
    record.Placed=DateTime.Now;
    record.ReleaseEligible=CalculateReleaseEligible(_activePrisoner.Id);
    _db.IncrementOfficerActivity("PLAYER",0,1,0);
    _custody.Book(_activePrisoner,"PLAYER",record.CellNumber);
    MovePedToAssignedCell(record.CellNumber);
    _radio.Push(_activePrisoner.FullName+" booked into Cell "+record.CellNumber+".");
    _log.Info("[BOOKING] "+_activePrisoner.FullName+" booked into Cell "+record.CellNumber+".");
    _db.MarkDirty();
    // The booked prisoner is no longer active, so a press at another cell cannot book them again.
    _activePrisoner=null;_activePed=null;
   }
  }
  /// <summary>
  /// Cells outside 1 to 3 have no inside point, so the ped is not moved.
  /// </summary>
  private void MovePedToAssignedCell(int cellNumber)
  {
   if(_activePed==null||!_activePed.Exists())return;
   switch(cellNumber)
   {
    case 1: MovePedToCell(BCJFJailLocations.Cell1InsideX,BCJFJailLocations.Cell1InsideY,BCJFJailLocations.Cell1InsideZ,BCJFJailLocations.Cell1InsideH); break;
    case 2: MovePedToCell(BCJFJailLocations.Cell2InsideX,BCJFJailLocations.Cell2InsideY,BCJFJailLocations.Cell2InsideZ,BCJFJailLocations.Cell2InsideH); break;
    case 3: MovePedToCell(BCJFJailLocations.Cell3InsideX,BCJFJailLocations.Cell3InsideY,BCJFJailLocations.Cell3InsideZ,BCJFJailLocations.Cell3InsideH); break;
   }
  }
  /// <summary>
  /// Uses the longest JailDays among the civilian's court cases, not their sum; cases of 3 and 10
  /// days give now plus 10 days. With no civilian, no cases, or no positive days, the prisoner is
  /// eligible after one hour.
  /// </summary>
  private DateTime CalculateReleaseEligible(string civilianId)
  {
   var civ=_db.GetById(civilianId);
   if(civ==null || civ.CourtCases.Count==0)return DateTime.Now.AddHours(1);
   int highestDays=0;
   foreach(var c in civ.CourtCases)
   {
    if(c.JailDays>highestDays)highestDays=c.JailDays;
   }
   if(highestDays<=0)return DateTime.Now.AddHours(1);
   return DateTime.Now.AddDays(highestDays);
  }
  private void MovePedToCell(float x,float y,float z,float h)
  {
   if(_activePed==null||!_activePed.Exists())return;
   _activePed.Position=new Vector3(x,y,z);
   _activePed.Heading=h;
   _activePed.Tasks.Clear();
  }
  /// <summary>
  /// Only announces and logs; the caller makes the cell record changes.
  /// </summary>
  public void PlaceInCell(string civilianId,int cellNumber){_radio.Push("Prisoner placed in Cell "+cellNumber+".");_log.Info("Prisoner "+civilianId+" placed in cell "+cellNumber);}
  /// <summary>
  /// Besides announcing, it clears the active prisoner and ped and resets the mugshot flow,
  /// whichever prisoner was released.
  /// </summary>
  public void ReleaseFromCell(string civilianId){_radio.Push("Prisoner released from custody.");_log.Info("Prisoner "+civilianId+" released from cell.");_activePrisoner=null;_activePed=null;_mugshot.Reset();}
 }
}
