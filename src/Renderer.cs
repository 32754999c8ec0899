/*
 * Draws a UserControl's screen through a double buffer: text panels, named images, a caption, a
 * title and a menu. Attach must run first to allocate the buffer and set the bounds, and until
 * then the draw methods that test Buffer or IsReady return without drawing. A frame starts with
 * RenderFrame, which only clears the back buffer, and is followed by the draw calls. Methods
 * taking deferRender copy the buffer to the screen when it is 0, so a caller passes nonzero to all
 * but the last one. Images live in a growing list addressed by index, and a second list picks
 * which of them are shown. The menu is three parallel lists plus a selected position, drawn either
 * as rows or, in selection mode, as columns.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using BariBariFutsalDataMake;


internal sealed class Renderer {
    //ペン
    public Pen ThinPlumPen;               //テクスト枠色
    public Pen ThinWhitePen;               //テクスト枠色
    public Pen ThinBluePen;               //テクスト枠色
    public Pen ThinRedPen;               //テクスト枠色
    public Pen ThickPlumPen;               //テクスト枠色
    public Pen ThickWhitePen;               //テクスト枠色
    public Pen ThickBluePen;               //テクスト枠色
    public Pen ThickRedPen;               //テクスト枠色
    //描画バッファ
    public BufferedGraphicsContext BufferContext;
    public BufferedGraphics Buffer;
    /// <summary>
    /// ContentBounds is the text panel used by DrawHeader and DrawOptionColumns; ClientBounds
    /// covers the whole control.
    /// </summary>
    public Rectangle ContentBounds;
    public Rectangle ClientBounds;
    //フォント
    public Font LargeFont;
    public Font HugeFont;
    public Font SmallFont;
    public Font MediumFont;
    public Font XLargeFont;
    //ブラシ
    public SolidBrush PrimaryBrush;       //テキスト色
    public SolidBrush SecondaryBrush;      //テキスト色
    public SolidBrush AccentBrush;      //テキスト色
    public SolidBrush HighlightBrush;      //テキスト色
    public SolidBrush TextBrush;      //テキスト色　白地
    /// <summary>
    /// RenderFrame clears the back buffer to this color, which is black in both palettes.
    /// </summary>
    public Color BackColor;                   //背景色

    public Brush BackgroundBrush;            //テキスト背景色
    public Brush PanelBrush;            //テキスト背景色
    public Brush FrameBrush;
    public Brush ShadeBrush;
    
    //描画可能フラグ
    public bool IsReady;
    
    //描画イメージリスト
    private List<RenderEntry> drawImages;
    //表示する画像番号リスト
    private List<int> drawVisible;
    //本文
    private string headerText;
    //サンプル文字
    private string tempString;
    //タイトル
    private string title;
    //文章枠
    public Rectangle HitBounds;
    public Rectangle LabelBounds;
    public Rectangle ItemBounds;
    //メニュー用
    private List<string> menuTitle;
    private List<string> menuContent;
    private List<int> menuValue;
    private int menuPlace;
    /// <summary>
    /// Chooses the menu layout: DrawOptions draws only when this is false, and DrawOptionColumns
    /// only when it is true. ClearOptions resets it to false.
    /// </summary>
    public bool IsSelectionMode;

    public Renderer ()
    {
        // The grayscale session uses light text on black, and LoadImage then converts every image
        // to gray.
        if (AppState.Session.Grayscale) {
            PrimaryBrush = new SolidBrush (Color.White);
            SecondaryBrush = new SolidBrush (Color.White);
            AccentBrush = new SolidBrush (Color.White);
            HighlightBrush = new SolidBrush (Color.Red);
            TextBrush = new SolidBrush (Color.White);
            
            BackgroundBrush = Brushes.Black;
            PanelBrush = Brushes.Black;
            FrameBrush = Brushes.White;
            ShadeBrush = Brushes.Black;
        } else {
            PrimaryBrush = new SolidBrush (Color.Green);
            SecondaryBrush = new SolidBrush (Color.Orange);
            AccentBrush = new SolidBrush (Color.Blue);
            HighlightBrush = new SolidBrush (Color.Red);
            TextBrush = new SolidBrush (Color.White);
            
            BackgroundBrush = Brushes.LightYellow;
            PanelBrush = Brushes.BlanchedAlmond;
            FrameBrush = Brushes.Yellow;
            ShadeBrush = Brushes.Green;
        }
        ThinPlumPen = new Pen (Color.Plum, 10);
        ThinWhitePen = new Pen (Color.White, 10);
        ThinBluePen = new Pen (Color.Blue, 10);
        ThinRedPen = new Pen (Color.Red, 10);

        ThickPlumPen = new Pen (Color.Plum, 20);
        ThickWhitePen = new Pen (Color.White, 20);
        ThickBluePen = new Pen (Color.Blue, 20);
        ThickRedPen = new Pen (Color.Red, 20);
            
        SmallFont = new Font ("ＭＳ Ｐゴシック", 20);
        MediumFont = new Font ("ＭＳ Ｐゴシック", 30);
        LargeFont = new Font ("ＭＳ Ｐゴシック", 50);
        XLargeFont = new Font ("ＭＳ Ｐゴシック", 100);
        HugeFont = new Font ("ＭＳ Ｐゴシック", 200);
        headerText = string.Empty;
        title = string.Empty;
        tempString = string.Empty;
        drawImages = new List<RenderEntry> ();
        drawVisible = new List<int> ();
        menuTitle = new List<string> ();
        menuValue = new List<int> ();
        menuContent = new List<string> ();
        BackColor = Color.Black;
        IsSelectionMode = false;
    }
    ~Renderer ()
    {
        ThinPlumPen.Dispose ();
        ThinWhitePen.Dispose ();
        ThinBluePen.Dispose ();
        ThickPlumPen.Dispose ();
        ThickWhitePen.Dispose ();
        ThickBluePen.Dispose ();
        SmallFont.Dispose ();
        MediumFont.Dispose ();
        LargeFont.Dispose ();
        XLargeFont.Dispose ();
        HugeFont.Dispose ();
        PrimaryBrush.Dispose ();
        SecondaryBrush.Dispose ();
        AccentBrush.Dispose ();
        HighlightBrush.Dispose ();
        TextBrush.Dispose ();

    }
    public void Activate ()
    {
    }
    //画像読み込み
    public int AddEntryAtLabel (string name)
    {
        // LabelBounds is a struct and is copied, so changing LabelBounds later does not move this
        // image.
        return AddEntry (name, LabelBounds);
    }
    //画像読み込み
    public int AddEntryAtItem (string name)
    {
        return AddEntry (name, ItemBounds);
    }



    //画像読み込み
    public int AddEntry (string name, Rectangle rec)
    {
        int i;
        RenderEntry wk;
        
        // Linear search by name. A name already loaded only gets the new bounds, and its image is
        // not read from disk again.
        for (i=0; i<drawImages.Count; i++) {
            wk = drawImages [i];
            if (wk.Label == name) {
                wk.Bounds = rec;
                drawImages [i] = wk;
                return i;
            }
        }
        RenderEntry dat = new RenderEntry ();
        dat.Label = name;
        dat.Thumbnail = LoadImage (name);
        dat.Bounds = rec;
        drawImages.Add (dat);
        // A new entry, like a reused one, returns its list index.
        return drawImages.Count - 1;
    }

    //画像イメージ取得
    public Image LoadImage (string name)
    {
        Image retImage = null;
        if (AppState.Session.Grayscale) {            
            // The path is DefaultName followed by name, and Image.FromFile throws if the file
            // cannot be read.
            retImage = getImageW (Constants.DefaultName + name);
        } else {
            retImage = Image.FromFile (Constants.DefaultName + name);
        }
        return retImage;
    }

    public void Attach (UserControl uc)
    {
        BufferContext = new BufferedGraphicsContext ();
        // The buffer is tied to Graphics from uc.CreateGraphics and sized to DisplayRectangle.
        // After a resize, Attach has to run again for the buffer to match.
        Buffer = BufferContext.Allocate (uc.CreateGraphics (), uc.DisplayRectangle);
        ClientBounds = new Rectangle (0, 0, uc.Width, uc.Height);
        // The text area starts 20px below two-thirds of the control's height and ends 10px above
        // its bottom. For a height of 600, Top is 420 and Height is 170.
        ContentBounds = Rectangle.FromLTRB (10, uc.Bottom / 3 * 2 + 20, uc.Width - 10, uc.Bottom - 10);
        IsReady = true;
    }
    //画面クリア
    public bool RenderFrame ()
    {
        if (Buffer == null) {
            return false;
        }
        if (!IsReady) {
            return false;
        }
        // Only clears the back buffer; nothing reaches the screen until a later Render.
        Buffer.Graphics.Clear (BackColor);
        return true;
    }
    //文章枠描画
    public void DrawHeader ()
    {
        DrawHeader (0);
    }
    //文章枠描画
    public void DrawHeader (int deferRender)
    {
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        Buffer.Graphics.FillRectangle (BackgroundBrush, ContentBounds);
        Buffer.Graphics.DrawRectangle (ThinPlumPen, ContentBounds);
        // Stored back trimmed, so leading and trailing spaces are lost for later draws too.
        headerText = headerText.Trim ();
        DrawWrappedText (Buffer.Graphics, headerText, LargeFont, PrimaryBrush, ContentBounds);
        // A nonzero deferRender leaves the frame in the buffer so more can be drawn before one
        // Render.
        if (deferRender == 0) {
            Buffer.Render ();
        }
    }
    //文章描画 描画先　文章　フォント 色　場所
    public void DrawWrappedText (System.Drawing.Graphics graphics, string str, System.Drawing.Font fontInfo, Brush brush, Rectangle rec)
    {
        int i;
        // Breaks lines by character, not by word. Each character is measured together with the
        // text before it, and once the line would exceed rec.Width, the text so far is drawn and
        // that character starts the next line. With a width of 300, if "ABC" measures 290 and
        // "ABCD" 320, "ABC" goes on the first line and "D" starts the second.
        string yomi = string.Empty;
        int hennsyu = 0;
        for (i=0; i<str.Length; i++) {
            SizeF strSize = graphics.MeasureString (yomi + str [i].ToString (), fontInfo);
            if (strSize.Width > rec.Width) {
                //改行
                Buffer.Graphics.DrawString (yomi, fontInfo, brush, rec.Left, rec.Top + hennsyu);                   
                yomi = str [i].ToString ();
                SizeF strSize2 = graphics.MeasureString (yomi, fontInfo);
                // Lines advance by 1.2 times the height of the character that opens the new line.
                // Nothing checks rec.Bottom, so long text continues below rec.
                hennsyu = hennsyu + (int)(strSize2.Height * 1.2f);
            } else {
                yomi = yomi + str [i].ToString ();
            }
        }
        // Draws the last, partly filled line.
        if (yomi != string.Empty) {
            Buffer.Graphics.DrawString (yomi, fontInfo, brush, rec.Left, rec.Top + hennsyu);
        }
    }
    //表示画像数
    public int GetEntryCount ()
    {
        // Counts shown entries, not loaded ones.
        return drawVisible.Count;
    }
    //画像描画
    public void DrawImages ()
    {
        DrawImages (0);
    }
    public void DrawImages (int deferRender)
    {
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        for (int i=0; i<drawVisible.Count; i++) {
            int imageNo = drawVisible [i];
            // Visible numbers that are out of range are skipped.
            if (imageNo < drawImages.Count) {
                RenderEntry data = drawImages [imageNo];
                Buffer.Graphics.DrawImage (data.Thumbnail, data.Bounds);
            }
        }
        if (deferRender == 0) {
            Buffer.Render ();
        }
    }
    //サンプル文字設定
    public void SetCaption (string moji)
    {
        // Storing the caption also clears the back buffer, so the caller has to redraw the whole
        // frame and render it.
        tempString = moji;
        RenderFrame ();
    }
    //サンプル文字描画
    public void DrawCaption ()
    {
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        if (tempString != string.Empty) {
            // Drawn at the top-left of LabelBounds in HugeFont, with no wrapping and no Render.
            Buffer.Graphics.DrawString (tempString, HugeFont, SecondaryBrush, LabelBounds.Left, LabelBounds.Top);
        }
    }
    //描画コマンドビットマップ
    public void DrawImageInRect (Image wImage, Rectangle jkArea)
    {
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        Buffer.Graphics.DrawImage (wImage, jkArea);
    }
    //描画コマンドビットマップ
    public void DrawImagePolygon (Image wImage, Point[] jkArea)
    {
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        // GDI+ takes three points here: the upper-left, upper-right and lower-left corners of the
        // target parallelogram.
        Buffer.Graphics.DrawImage (wImage, jkArea);
    }



    // 描画 本文設定
    public void SetHeaderText (string str)
    {
        // Unlike SetCaption and SetSubtitle, this draws and renders the header at once instead of
        // clearing the buffer.
        headerText = str;
        DrawHeader ();
    }
    // 描画 表示リスト設定
    public void ShowEntry (int templateID)
    {
        // A number already in the list is ignored, so each entry is drawn at most once per frame.
        if (drawVisible.IndexOf (templateID) > -1) {
            return; //確認済
        }
        drawVisible.Add (templateID);
    }
    // 描画 表示リストクリア
    public void HideAllEntries ()
    {
        drawVisible.Clear ();
    }
    //画像再設定
    public void UpdateEntryBounds (int no, Rectangle rec)
    {
        // Only a shown entry is moved, and a hidden one keeps its old bounds. The entry is read,
        // changed and written back into drawImages.
        for (int i=0; i<drawVisible.Count; i++) {
            if (no == drawVisible [i]) {
                RenderEntry wd = drawImages [no];
                wd.Bounds = rec;
                drawImages [no] = wd;
                return;
            }
        }
    }
    private Image getImageW (string str)
    {
        Image img = Image.FromFile (str);
        if (img == null) {
            return null;
        }
        // 元の画像の幅と高さを取得
        int w = img.Width;
        int h = img.Height;
        ImageAttributes ia = new ImageAttributes ();
        // 配列の各値はRGBAの配合比を表す
        System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix (
            new float[][] {
            new float[] { 0.298912f, 0.298912f, 0.298912f, 0, 0 },
            new float[] { 0.586611f, 0.586611f, 0.586611f, 0, 0 },
            new float[] { 0.114478f, 0.114478f, 0.114478f, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 }
            }
        );
        ia.SetColorMatrix (cm);
        Bitmap dst = new Bitmap (w, h);
        Graphics g = Graphics.FromImage (dst);
        g.DrawImage (img,
                 new Rectangle (0, 0, w, h),
                 0, 0, w, h,
                 GraphicsUnit.Pixel,
                 ia);
        g.Dispose ();
        ia.Dispose ();
        // Image.FromFile keeps the file locked until the image is disposed, so the source is
        // released here and the new bitmap is returned instead.
        img.Dispose ();
        return dst;
    }
    // 描画 タイトル設定
    public void SetSubtitle (string str)
    {
        // As with SetCaption, the back buffer is cleared and the caller redraws the frame.
        title = str;
        RenderFrame ();
    }
    //テクストタイトル描画
    public void DrawSubtitle ()
    {
        // Draws only when a title is set, filling LabelBounds and writing the title in LargeFont
        // at its top-left. It does not call Render.
        if (title != string.Empty) {
            Buffer.Graphics.FillRectangle (BackgroundBrush, LabelBounds);
            Buffer.Graphics.DrawRectangle (ThinBluePen, LabelBounds);
            Buffer.Graphics.DrawString (title, LargeFont, AccentBrush, LabelBounds.Left, LabelBounds.Top);
        }
    }
    /* メニュー処理
     */
    // 描画 メニュー描画
    public void DrawOptions (Rectangle rec)
    {
        if (IsSelectionMode) {
            return;
        }
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        if (menuTitle == null) {
            return;
        }
        if (menuTitle.Count == 0) {
            return;
        }
        Buffer.Graphics.FillRectangle (BackgroundBrush, rec);
        Buffer.Graphics.DrawRectangle (ThinPlumPen, rec.Left, rec.Top, rec.Width, rec.Height);
        for (int i=0; i<menuTitle.Count; i++) {
            // Rows are 70 pixels apart from rec.Top, the same step ClickOption and TouchOption
            // use, and the selected row is drawn with HighlightBrush.
            if (menuPlace == i) {
                Buffer.Graphics.DrawString (menuTitle [i], LargeFont, HighlightBrush, rec.Left, rec.Top + i * 70);
            } else {
                Buffer.Graphics.DrawString (menuTitle [i], LargeFont, PrimaryBrush, rec.Left, rec.Top + i * 70);
            }
            
        }
    }
    public void DrawOptionColumns (int deferRender)
    {
        if (!IsSelectionMode) {
            return;
        }
        if (Buffer == null) {
            return;
        }
        if (!IsReady) {
            return;
        }
        if (menuTitle == null) {
            return;
        }
        if (menuTitle.Count == 0) {
            return;
        }
        Buffer.Graphics.FillRectangle (BackgroundBrush, ContentBounds);
        int wsType;
        // Integer division: a 1000-wide panel with 3 entries gives 333-wide columns and leaves 1
        // pixel unused at the right.
        int wsTate = ContentBounds.Width / menuTitle.Count;
        for (wsType = 0; wsType < menuTitle.Count; wsType++) {
            Rectangle wrec = new Rectangle (ContentBounds.Left + wsType * wsTate, ContentBounds.Top, wsTate, ContentBounds.Height);
            Buffer.Graphics.DrawRectangle (ThinPlumPen, wrec);
            string wtxt = menuTitle [wsType].Trim ();
            DrawWrappedText (Buffer.Graphics, wtxt, LargeFont, PrimaryBrush, wrec);
        }
        // The selected column gets a red frame over its plum one; a menuPlace of -1 gets no frame.
        if (menuPlace > -1) {
            Rectangle wrec = new Rectangle (ContentBounds.Left + menuPlace * wsTate, ContentBounds.Top, wsTate, ContentBounds.Height);
            Buffer.Graphics.DrawRectangle (ThinRedPen, wrec);
        }
        
        if (deferRender == 0) {
            Buffer.Render ();
        }
    }
    // 描画 メニュー選択位置取得
    public int GetSelectedIndex ()
    {
        return menuPlace;
    }
    // 描画 メニューリセット
    public void ClearOptions ()
    {
        menuTitle.Clear ();
        menuContent.Clear ();
        menuValue.Clear ();
        // Also leaves selection mode, so a menu built afterwards is drawn as rows unless
        // IsSelectionMode is set again.
        menuPlace = 0;
        IsSelectionMode = false;
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title)
    {
        // Each array holds the title at [0], the content at [1] and the value at [2]. The
        // overloads below join titles and contents with a full-width space and take the value from
        // the first array only.
        AddOption (title [0], title [1], Converter.ParseIntSafe (title [2]));
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title1, string[] title2)
    {
        AddOption (title1 [0] + "　" + title2 [0], title1 [1] + "　" + title2 [1], Converter.ParseIntSafe (title1 [2]));
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title1, string[] title2, string[] title3)
    {
        AddOption (title1 [0] + "　" + title2 [0] + "　" + title3 [0], title1 [1] + "　" + title2 [1] + "　" + title3 [1], Converter.ParseIntSafe (title1 [2]));
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title1, string[] title2, string[] title3, string[] title4)
    {
        AddOption (title1 [0] + "　" + title2 [0] + "　" + title3 [0] + "　" + title4 [0], title1 [1] + "　" + title2 [1] + "　" + title3 [1] + "　" + title4 [1], Converter.ParseIntSafe (title1 [2]));
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title1, string[] title2, string[] title3, string[] title4, string[] title5)
    {
        AddOption (title1 [0] + "　" + title2 [0] + "　" + title3 [0] + "　" + title4 [0] + "　" + title5 [0], title1 [1] + "　" + title2 [1] + "　" + title3 [1] + "　" + title4 [1] + "　" + title5 [1], Converter.ParseIntSafe (title1 [2]));
    }
    // 描画 メニュー追加
    public void AddOptionRow (string[] title1, string[] title2, string[] title3, string[] title4, string[] title5, string[] title6)
    {
        AddOption (title1 [0] + "　" + title2 [0] + "　" + title3 [0] + "　" + title4 [0] + "　" + title5 [0] + "　" + title6 [0], title1 [1] + "　" + title2 [1] + "　" + title3 [1] + "　" + title4 [1] + "　" + title5 [1] + "　" + title6 [1], Converter.ParseIntSafe (title1 [2]));
    }
    // 描画 メニュー追加
    public void AddOption (string title1, string title2, int value)
    {
        // Only the title is trimmed; the content is stored as given.
        title1 = title1.Trim ();
        menuTitle.Add (title1);
        menuContent.Add (title2);
        menuValue.Add (value);
    }
    // 描画 メニューのタイトル 取得
    // 【戻り値】（メニューのタイトル）
    public string GetSelectedText ()
    {
        if (menuTitle.Count == 0) {
            return string.Empty;
        }
        if (menuPlace >= menuTitle.Count) {
            return string.Empty;
        }
        return menuTitle [menuPlace];
    }
    // 描画 メニューの文章 取得
    // 【戻り値】（メニューの文章）
    public string GetSelectedValue ()
    {
        if (menuContent.Count == 0) {
            return string.Empty;
        }
        if (menuPlace >= menuContent.Count) {
            return string.Empty;
        }
        return menuContent [menuPlace];
    }
    // 描画 メニューの値 取得
    // 【戻り値】（メニューの値）
    public int GetSelectedScore ()
    {
        if (menuValue.Count == 0) {
            return -1;
        }
        // Checks menuContent's count, but AddOption keeps all three lists the same length, so this
        // is the same as checking menuValue.
        if (menuPlace >= menuContent.Count) {
            return -1;
        }
        return menuValue [menuPlace];
    }
    /* メニュー選択系
     */
    //上下移動
    public void MoveSelection (int direction)
    {
        // 0 moves up and any other value moves down, and the position is then clamped to the list.
        // On an empty list either direction ends at -1, because the final clamp sets it to Count -
        // 1.
        if (direction == 0) {
            menuPlace--;
        } else {
            menuPlace++;
        }
        if (menuPlace < 0) {
            menuPlace = 0;
        }
        if (menuPlace >= menuTitle.Count) {
            menuPlace = menuTitle.Count - 1;
        }
        // Clears the back buffer; the caller then redraws the menu.
        RenderFrame ();
    }
    // 描画 メニュー エリア内のクリック
    public void ClickOption (int x, int y)
    {
        //マウスが対象エリアにあるか判定
        if (x < HitBounds.Left || x > HitBounds.Right) {
            return;
        }
        if (y < HitBounds.Top || y > HitBounds.Bottom) {
            return;
        }
        //選択メニュー変更
        for (int i=0; i<menuTitle.Count; i++) {
            // Row i covers HitBounds.Top + 70*i through 70 more pixels. A y on the shared edge
            // goes to the upper row because the loop tests it first: with Top 100, y = 170 selects
            // row 0 and y = 171 selects row 1. A y below the last row leaves the selection
            // unchanged.
            int wY = HitBounds.Top + i * 70;
            if (y >= wY && y <= (wY + 70)) {
                menuPlace = i;
                RenderFrame ();
                return;
            }
        }
    }
    // 描画 メニュー エリア内のマウス移動
    public void TouchOption (int x, int y)
    {
        //マウスが対象エリアにあるか判定
        if (x < HitBounds.Left || x > HitBounds.Right) {
            return;
        }
        if (y < HitBounds.Top || y > HitBounds.Bottom) {
            return;
        }
        //選択メニュー変更
        for (int i=0; i<menuTitle.Count; i++) {
            int wY = HitBounds.Top + i * 70;
            if (y >= wY && y <= (wY + 70)) {
                menuPlace = i;
                RenderFrame ();
                return;
            }
        }
    }
}
