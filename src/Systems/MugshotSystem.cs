/*
 * Runs the three-angle mugshot sequence for one civilian. StartMugshot gives the player a camera
 * prop and pose and sets FrontReady. TakeFront, TakeRight and TakeLeft must then follow in that
 * order, and each one does nothing unless State allows it. Each capture saves a screenshot and
 * points the civilian's PhotoPath at it. The left capture marks Complete and stores the camera,
 * and Reset stores the camera and returns to None.
 */
using System;
using System.Drawing;
using System.IO;
using BCJusticeFramework.Core;
using BCJusticeFramework.Models;
using BCJusticeFramework.Services;
using Rage;
using Rage.Native;
namespace BCJusticeFramework.Systems
{
 public sealed class MugshotSystem
 {
  private readonly BCJFPaths _paths; private readonly BCJFLogger _log; private readonly RadioSystem _radio;private readonly DatabaseService _db;
  public MugshotState State {get;private set;} public CivilianProfile CurrentCivilian {get;private set;}
  private Rage.Object _cameraProp; private bool _cameraEquipped;
  public MugshotSystem(BCJFPaths paths,BCJFLogger log,RadioSystem radio,DatabaseService db){_paths=paths;_log=log;_radio=radio;_db=db;}
  public void StartMugshot(CivilianProfile civilian){if(civilian==null)return;CurrentCivilian=civilian;EquipCamera();State=MugshotState.FrontReady;_radio.Push("Mugshot process started for "+civilian.FullName+".");}
  private void EquipCamera()
  {
   try
   {
    // _cameraEquipped stops a second call from creating another prop; a failure before the end is
    // logged and leaves it false.
    if(_cameraEquipped)return;
    var ped=Game.LocalPlayer.Character;
    if(ped==null||!ped.Exists())return;
    var cameraModel=new Model("prop_pap_camera_01");
    if(!cameraModel.IsLoaded)cameraModel.LoadAndWait();
    _cameraProp=new Rage.Object(cameraModel,ped.Position);
    _cameraProp.AttachTo(ped,ped.GetBoneIndex(PedBoneId.RightHand),new Vector3(0.10f,0.02f,0.00f),new Rotator(0,90,0));
    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(ped,"WORLD_HUMAN_PAPARAZZI",0,true);
    _cameraEquipped=true;
    _radio.Push("Camera equipped.");
   }
   catch(Exception ex){_log.Warn("[MUGSHOT] Camera equip failed: "+ex.Message);}
  }
  private void EnsureCameraAnimation()
  {
   var ped=Game.LocalPlayer.Character;
   if(ped==null||!ped.Exists())return;
   // Restarts the photographer scenario before each capture.
   NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(ped,"WORLD_HUMAN_PAPARAZZI",0,true);
  }
  private void UnequipCamera()
  {
   try
   {
    if(_cameraProp!=null&&_cameraProp.Exists())_cameraProp.Delete();
    NativeFunction.Natives.CLEAR_PED_TASKS_IMMEDIATELY(Game.LocalPlayer.Character);
    _cameraProp=null;
    _cameraEquipped=false;
    _radio.Push("Camera stored.");
   }
   catch(Exception ex){_log.Warn("[MUGSHOT] Camera cleanup failed: "+ex.Message);}
  }
  public void TakeFront(){ if(State!=MugshotState.FrontReady)return; EnsureCameraAnimation(); SavePhoto("Front"); State=MugshotState.FrontTaken; _radio.Push("Front mugshot captured.");}
  public void TakeRight(){ if(State!=MugshotState.FrontTaken && State!=MugshotState.RightReady)return; EnsureCameraAnimation(); SavePhoto("Right"); State=MugshotState.RightTaken; _radio.Push("Right mugshot captured.");}
  public void TakeLeft(){ if(State!=MugshotState.RightTaken && State!=MugshotState.LeftReady)return; EnsureCameraAnimation(); SavePhoto("Left"); State=MugshotState.Complete; UnequipCamera(); _radio.Push("Mugshot process complete. Escort prisoner to a holding cell.");}
  private void SavePhoto(string type)
  {
   if(CurrentCivilian==null)return;
   // Files are named by civilian Id and angle, so photographing the same civilian again overwrites
   // them, and PhotoPath ends on the latest angle taken.
   var fullPath=Path.Combine(_paths.Mugshots,CurrentCivilian.Id+"_"+type+".png");
   try
   {
    // Captures the whole primary screen, not just the game window.
    var bounds=System.Windows.Forms.Screen.PrimaryScreen.Bounds;
    using(var bmp=new Bitmap(bounds.Width,bounds.Height))
    {
     using(var gfx=System.Drawing.Graphics.FromImage(bmp))gfx.CopyFromScreen(bounds.Left,bounds.Top,0,0,bounds.Size);
     bmp.Save(fullPath,System.Drawing.Imaging.ImageFormat.Png);
    }
    CurrentCivilian.PhotoPath=fullPath;
    _db.MarkDirty();
    _log.Info("[MUGSHOT] Saved "+type+" screenshot: "+fullPath);
   }
   catch(Exception ex)
   {
    // On any capture or save error, a text note with the message is written in place of the image,
    // and PhotoPath points to it.
    var fallback=Path.Combine(_paths.Mugshots,CurrentCivilian.Id+"_"+type+".txt");
    File.WriteAllText(fallback,"BCJF mugshot capture failed for "+CurrentCivilian.FullName+" - "+type+": "+ex.Message);
    CurrentCivilian.PhotoPath=fallback;
    _db.MarkDirty();
    _log.Warn("[MUGSHOT] Screenshot failed, saved fallback: "+ex.Message);
   }
  }
  /// <summary>
  /// Also clears the player's tasks and sends the stored-camera radio line, even when no camera is
  /// out.
  /// </summary>
  public void Reset(){UnequipCamera();State=MugshotState.None;CurrentCivilian=null;}
 }
}
