/*
 * Queues radio messages and shows one notification at a time, waiting DisplaySeconds times 60 Tick
 * calls between them, so 5 gives 300. With the network disabled, pushes are dropped and the queue
 * is not shown.
 */
using System.Collections.Generic;
using BCJusticeFramework.Core;
using BCJusticeFramework.Services;
using Rage;
namespace BCJusticeFramework.Systems
{
 public sealed class RadioSystem
 {
  private readonly BCJFSettings _settings; private readonly BCJFLogger _log; private readonly Queue<string> _queue=new Queue<string>(); private int _cooldown;
  public RadioSystem(BCJFSettings settings,BCJFLogger log){_settings=settings;_log=log;}
  public void Push(string message){if(!_settings.Radio.EnableRadioNetwork)return;_queue.Enqueue(message);if(_settings.Radio.LogRadioMessages)_log.Info("RADIO: "+message);}
  public void Tick(){if(!_settings.Radio.EnableRadioNetwork)return;if(_cooldown>0){_cooldown--;return;}if(_queue.Count==0)return;Game.DisplayNotification("~b~BCJF Radio~s~: "+_queue.Dequeue());_cooldown=_settings.Radio.DisplaySeconds*60;}
 }
}
