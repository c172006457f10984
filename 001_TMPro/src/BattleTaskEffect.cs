/*
 * Battle task that plays a visual effect either attached to a parent transform or at a world
 * position and rotation. The effect's climax goes to the base TaskClimax and its end completes the
 * task. Its simple climax is passed to handlers added with RegisterSimpleHitHandler.
 */
using UnityEngine;

public class BattleTaskEffect : BaseBattleTask
{
    int effectID;
    Transform parent;
    Vector3 position;
    Quaternion rotation;
    event SimpleTaskEvent m_onSimpleHitEvent;

    public BattleTaskEffect( int id, Transform parent)
    {
        this.effectID = id;
        this.parent = parent;
    }

    public BattleTaskEffect( int id, Vector3 position, Quaternion rotation )
    {
        this.effectID = id;
        this.position = position;
        this.rotation = rotation;
    }

    protected override void ExecuteTask()
    {
        VisualEffect effect = null;
        // Unity's bool test on the transform picks the attached variant; when no parent was given,
        // the stored position and rotation are used.
        if( parent )
        {
            effect = VisualEffect.PlayActionEffect( effectID, parent, TaskClimax, EffectCompleted, SimpleClimax );
        }
        
        else
        {
            effect = VisualEffect.PlayActionEffect( effectID, position, rotation, TaskClimax, EffectCompleted, SimpleClimax );
        }

        // If no effect was spawned, no callback will ever end the task, so it completes here.
        if( !effect )
        {
            EffectCompleted();
        }
    }

    public void RegisterSimpleHitHandler( SimpleTaskEvent simpleHitHandler )
    {
        m_onSimpleHitEvent += simpleHitHandler;
    }

    void EffectCompleted()
    {
        TaskComplete();
    }

    void SimpleClimax()
    {
        // The simple-hit event fires only when at least one handler has been registered.
        if( m_onSimpleHitEvent != null )
        {
            m_onSimpleHitEvent();
        }
    }

}
