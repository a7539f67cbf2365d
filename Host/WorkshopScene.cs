namespace Solitaire.Host
{
    // The editor helper's scene: WorkshopController scans the levels at Start.
    public static class WorkshopScene
    {
        public static void Create()
        {
            Build.Add<WorkshopController>("Workshop");
        }
    }
}
