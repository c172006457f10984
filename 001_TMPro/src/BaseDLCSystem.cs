/*
 * Abstract platform hook for DLC ownership: subclasses answer IsDLCInstalled and raise the two
 * events through the protected OnInstalled overloads, which fire only when a handler is attached.
 * Init must be called first, so the callers' handlers are attached before the subclass's own Init
 * runs.
 */
using UnityEngine;

public abstract class BaseDLCSystem
{
    public delegate void DLCInstalled(DatabaseDLC dlc);
    public event DLCInstalled m_onDLCInstalled;

    public delegate void Installed();
    public event Installed m_onInstalled;

    public virtual bool IsDLCInstalled(DatabaseDLC dlc)
    {
        return false;
    }

    protected void OnInstalled()
    {
        if(m_onInstalled != null)
        {
            m_onInstalled();
        }
    }

    protected void OnInstalled(DatabaseDLC dlc)
    {
        if(m_onDLCInstalled != null)
        {
            m_onDLCInstalled(dlc);
        }
    }

    public virtual void InstallDLC(DatabaseDLC dlc)
    {
    }

    public virtual void UnInstallDLC(DatabaseDLC dlc)
    {
    }

    public void Init(DLCInstalled OnDLCInstalled, Installed OnInstalled)
    {
        m_onDLCInstalled += OnDLCInstalled;
        m_onInstalled += OnInstalled;
        Init();
    }

    protected virtual void Init()
    {
    }
}
