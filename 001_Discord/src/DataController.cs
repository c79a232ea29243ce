/*
 * Base class for components that keep one state object of type T in cloud storage under
 * componentName, wrapped in a DataContainer. After injection it hooks the core lifecycle: start
 * loads the stored state or creates a default, late start calls the subclass Init, and stop saves
 * once and then blocks further saves. Migration hooks call the subclass's own methods, found by
 * name through reflection.
 */
using UnityDI;

namespace Discord
{
  public abstract class DataController<T>: IDependent where T : class
  {
    // Variables
    [Dependency]
    protected CloudStorage storage;
    [Dependency]
    protected Core core;


    // Abstract methods
    protected abstract string componentName { get; }
    protected abstract void Init();
    protected abstract T CreateDefaultState();


    // IDependent
    private bool coreStopped = false;
    public virtual void OnInjected()
    {
      core.onStop += OnCoreStopped;

      core.onStart += OnStart;
      core.onStartLate += Init;
    }

    protected virtual void OnStart() {
      Load();
    }

    private void OnCoreStopped()
    {
      // Save runs before the flag is set so this final save still reaches storage.
      Save();
      coreStopped = true;
    }


    // Data
    protected void Reset() {
      // The fresh default state is only in memory until Save is called.
      CreateData();
    }


    private DataContainer<T> dataContainer;
    /// <summary>
    /// This is null until Load or Reset has run.
    /// </summary>
    protected T Data {
      get {
        if (dataContainer != null) {
          return dataContainer.Data;
        }

        return default(T);
      }
    }

    public void Save() {
      if (!coreStopped) {
        storage.Put<DataContainer<T>>(componentName, dataContainer);
      }
    }

    protected virtual void LoadData() {
      dataContainer = storage.Get<DataContainer<T>>(componentName);
    }

    private void CreateData() {
      dataContainer = new DataContainer<T>();
      dataContainer.Set(CreateDefaultState());
    }

    protected virtual void Load() {
      LoadData();
      // If storage has nothing under componentName, a default state is built so Data is never null
      // after start.
      if (dataContainer == null) {
        CreateData();
      }
    }


    // Migration
    private void InvokeMethod(string method) {
      // Only non-public, parameterless instance methods are found; for migrationId "m1" the start
      // hook calls a method named "m1_Start", and a missing method is skipped silently.
      var mi = this.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      if (mi != null) {
        mi.Invoke(this, null);
      }
    }

    protected void OnMigrationBeforeStart(string migrationId)
    {
      InvokeMethod(migrationId + "_BeforeStart");
    }

    protected void OnMigrationComplete(string migrationId)
    {
      InvokeMethod(migrationId + "_Complete");
    }

    protected void OnMigrationStart(string migrationId)
    {
      InvokeMethod(migrationId + "_Start");
    }
  }
}
