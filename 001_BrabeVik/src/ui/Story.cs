namespace BrabeVik.ui
{
    using dataClasses.levelStructure;
    using DaldeRio.engineCore;
    using DaldeRio.engineCore.input;
    using DaldeRio.engineCore.ui;
    using BrabeVik.objects;

    /// <summary>
    /// Shown by the briefing with the level's LevelData: the level's title and description. On the
    /// player's confirm it loads the level and switches the engine to the game.
    /// </summary>
    public class Story : BasicMenu
    {
        private LevelData _level;
        private TextObject _description;

        public Story()
            : base(0)
        {
            _disableBack = true;
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;
            _textObjects.Add(_menuTitle);
            _description = NewTextObject("", "font/Menu_20pt");
            _description.TextboxWidth = 800;
            entities.Add(_acceptPrompt);
        }

        public override void onShow(object args = null)
        {
            // Shows without level data keep the level given last.
            if (args is LevelData)
                _level = (LevelData)args;
            _menuTitle.Text = _level.LevelTitle;
            _description.Text = _level.LevelDescription;

            base.onShow(args);

            _description.X = DaldeRio.engineCore.GameData.UIFRAME.Left + 10;
            _description.Y = _menuTitle.Y + _menuTitle.Height + 30;
        }

        public override void update()
        {
            base.update();

            if (focusGroup.InputPressed(GameInput.Key.A))
            {
                Level.LoadLevel(_level);
                EngineCore.DoMode(EngineCore.EngineMode.Game);
            }
        }
    }
}
