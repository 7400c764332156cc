using System.Collections;
using System.Collections.Generic;

namespace ScenarioStages
{
    /// <summary>
    /// Раскрашивание: ContourDrawable страницы (по порядку имен) раскрашиваются по очереди; текущий - тот, у которого DrawingEnabled.
    /// Назад - к предыдущему всегда, вперед - к следующему, когда текущий раскрашен (IsComplete).
    /// Этап кончается, когда раскрашен последний: "[enddraw]" = 1, рисунки сохраняются в SavedTextures.
    /// </summary>
    public static class Stage_Draw
    {
        /// <summary>
        /// Начат другой рисунок: GUI снова выбирает последний цвет (случайный выбирается заново).
        /// </summary>
        public static bool trigger_random_color;

        /// <summary>
        /// Рисунок проявляется или гаснет.
        /// </summary>
        public static bool IsTransitionaryState
        {
            get
            {
                foreach (ContourDrawable drawable in Sequence())
                {
                    if (drawable.FadeAlpha > 0 && drawable.FadeAlpha < 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool PrevIsPossible
        {
            get { return Current(Sequence()) > 0; }
        }

        public static bool NextIsPossible
        {
            get
            {
                List<ContourDrawable> sequence = Sequence();
                int current = Current(sequence);
                return current >= 0 && current < sequence.Count - 1 && sequence[current].IsComplete;
            }
        }

        public static void PrevSequence()
        {
            MoveBy(-1);
        }

        public static void NextSequence()
        {
            MoveBy(+1);
        }

        /// <summary>
        /// Этап (шаг ScenarioPlayer.Draw): рисовать первый; когда последний раскрашен, он гаснет и сохраняется,
        /// временные сохранения становятся окончательными.
        /// </summary>
        public static IEnumerator Run()
        {
            List<ContourDrawable> sequence = Sequence();
            sequence[0].DrawingEnabled = true;
            trigger_random_color = true;
            ContourDrawable last = sequence[sequence.Count - 1];
            while (!last.IsComplete)
            {
                yield return null;
            }
            ScenarioPlayer.SetBoolVar("[enddraw]", true);
            last.DrawingEnabled = false;
            while (last.IsLiving)
            {
                yield return null;
            }
            ContourDrawable.TemporarySaves_MakeFinal();
        }

        /// <summary>
        /// Уход со страницы: состояние этапа не переходит в следующую сцену.
        /// </summary>
        public static void OnLevelWasLoaded()
        {
            trigger_random_color = false;
        }

        private static void MoveBy(int step)
        {
            List<ContourDrawable> sequence = Sequence();
            int current = Current(sequence);
            sequence[current].DrawingEnabled = false;
            sequence[current + step].DrawingEnabled = true;
            trigger_random_color = true;
        }

        private static List<ContourDrawable> Sequence()
        {
            var sequence = new List<ContourDrawable>(SceneObjects.Components<ContourDrawable>());
            sequence.Sort((d0, d1) => string.CompareOrdinal(d0.name, d1.name));
            return sequence;
        }

        private static int Current(List<ContourDrawable> sequence)
        {
            return sequence.FindIndex(drawable => drawable.DrawingEnabled);
        }
    }
}
