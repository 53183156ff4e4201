/*
 * Stand-in for the Windows API functions the softphone calls through P/Invoke (Gdi32.dll
 * CreateRoundRectRgn and DeleteObject in LoginForm, user32.dll AnimateWindow in Utils.Animate),
 * which Mono on Linux does not have. src/App.config maps both DLL names here with dllmap,
 * for non-Windows systems only.
 *
 * CreateRoundRectRgn does the real work: under Mono, Region.FromHrgn(h) takes a libgdiplus
 * region (GpRegion*), so the rounded rectangle is built as a libgdiplus path of four arcs, and
 * DeleteObject frees such a region (the only objects handed out here).
 * AnimateWindow is a plain stand-in: there is no window animation here; it reports success.
 */
typedef void GpPath;
typedef void GpRegion;

extern int GdipCreatePath(int fillMode, GpPath **path);
extern int GdipAddPathArc(GpPath *path, float x, float y, float width, float height, float startAngle, float sweepAngle);
extern int GdipClosePathFigure(GpPath *path);
extern int GdipCreateRegionPath(GpPath *path, GpRegion **region);
extern int GdipDeletePath(GpPath *path);
extern int GdipDeleteRegion(GpRegion *region);

void *CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
{
    GpPath *path = 0;
    GpRegion *region = 0;
    float w = (float)widthEllipse, h = (float)heightEllipse;

    if (GdipCreatePath(0, &path) != 0)
        return 0;
    GdipAddPathArc(path, (float)left, (float)top, w, h, 180.0f, 90.0f);
    GdipAddPathArc(path, (float)right - w, (float)top, w, h, 270.0f, 90.0f);
    GdipAddPathArc(path, (float)right - w, (float)bottom - h, w, h, 0.0f, 90.0f);
    GdipAddPathArc(path, (float)left, (float)bottom - h, w, h, 90.0f, 90.0f);
    GdipClosePathFigure(path);
    GdipCreateRegionPath(path, &region);
    GdipDeletePath(path);
    return region;
}

int DeleteObject(void *handle)
{
    return handle != 0 && GdipDeleteRegion(handle) == 0;
}

int AnimateWindow(void *handle, int msec, int flags)
{
    (void)handle;
    (void)msec;
    (void)flags;
    return 1;
}
