/*
 * Finds a full-size media link for a given map URL by driving a headless Chrome session through a
 * fixed web form. It enters the URL, presses Next, and returns the href of the link that appears.
 * Each call starts a new browser and quits it in finally, whether the lookup succeeds or fails.
 */
using System;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;

namespace SnapchatDownloader
{
    public class Downloader
    {
        private IWebDriver driver;

        public string Download(string url)
        {
            try
            {
                var chromeDriverService = ChromeDriverService.CreateDefaultService();
                chromeDriverService.HideCommandPromptWindow = true;
                var options = new ChromeOptions();
                options.AddArgument("--headless");
                options.AddArgument("--window-position=-32000,-32000");
                driver = new ChromeDriver(chromeDriverService, options);
                driver.Manage().Window.Maximize();

                // The check runs after the browser has started, so empty input still launches a
                // browser, which finally then quits.
                if (string.IsNullOrWhiteSpace(url))
                {
                    throw new ArgumentException("Please enter a valid URL.");
                }

                driver.Navigate().GoToUrl("https://societools.com/snapchat-map-downloader");
                Console.WriteLine("Navigated to website.");

                // Each Until polls for up to 10 seconds. WebDriverWait ignores
                // NoSuchElementException while polling by default and throws
                // WebDriverTimeoutException if the element never appears.
                var wait = new WebDriverWait(driver, TimeSpan.FromSeconds(10));

                var snapmapUrlInput = wait.Until(driver => driver.FindElement(By.Name("snapmap_url")));
                Console.WriteLine("Found snapmap_url input.");
                snapmapUrlInput.SendKeys(url);

                var nextButton = wait.Until(driver => driver.FindElement(By.XPath("//button[contains(text(),'Next')]")));
                Console.WriteLine("Found Next button.");
                nextButton.Click();

                var viewMediaButton = wait.Until(driver => driver.FindElement(By.XPath("//a[contains(text(),'View Media in Fullsize in New Tab')]")));
                Console.WriteLine("Found View Media button.");

                return viewMediaButton.GetAttribute("href");
            }
            catch (Exception ex)
            {
                // Every failure, including the empty-URL ArgumentException, is rethrown as a plain
                // Exception with this prefix. The window adds its own identical prefix, so the
                // dialog shows it twice.
                throw new Exception("An error occurred: " + ex.Message);
            }
            finally
            {
                driver?.Quit();
            }
        }
    }
}
